using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;

namespace PELROLIN.Revit.Tools.Cmd.Parameter
{
    using Parameter = Autodesk.Revit.DB.Parameter;

    /// <summary>
    /// 복사할 매개변수 선택: the source element's parameters ("group/name = value") with check
    /// boxes. OK stores the element and the checked parameters in WorkMain for the paste.
    /// </summary>
    public class FormSelectParameter : Form
    {
        private readonly Element m_element;
        private readonly List<Parameter> m_params;
        private readonly CheckedListBox lstParameters = new CheckedListBox { Name = "lstParameters", Dock = DockStyle.Fill, CheckOnClick = true };

        public FormSelectParameter(Element element)
        {
            m_element = element;
            m_params = element.GetOrderedParameters().ToList();
            foreach (Parameter p in m_params)
                lstParameters.Items.Add(LabelUtils.GetLabelFor(p.Definition.ParameterGroup) + "/" + p.Definition.Name + " = " + (p.AsValueString() ?? ""));

            Text = "복사할 매개변수 선택";
            Width = 420; Height = 480;
            StartPosition = FormStartPosition.CenterScreen;
            Button btnOK = new Button { Name = "btnOK", Text = "확인", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            Button btnCancel = new Button { Name = "btnCancel", Text = "취소", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            btnOK.Click += (s, e) =>
            {
                WorkMain main = WorkMain.GetInstance();
                main.CopiedParametersElement = m_element;
                main.CopiedParameters = lstParameters.CheckedIndices.Cast<int>().Select(i => m_params[i]).ToList();
            };
            Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            buttons.Controls.Add(btnOK);
            buttons.Controls.Add(btnCancel);
            Controls.Add(lstParameters);
            Controls.Add(buttons);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }
    }
}
