using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace PELROLIN.Revit.Tools.Cmd.BomTable
{
    /// <summary>
    /// BOM schedule choice: the model categories that can be scheduled, and for the selected
    /// category its schedulable fields; fields are kept in the order they are checked. OK fills
    /// SchCategories with every checked category and its chosen fields.
    /// </summary>
    public class FormBom : Form
    {
        public Dictionary<ElementId, List<SchedulableField>> SchCategories = new Dictionary<ElementId, List<SchedulableField>>();

        private readonly Document m_doc;
        private readonly List<Category> m_categories;
        private readonly Dictionary<ElementId, IList<SchedulableField>> m_fields = new Dictionary<ElementId, IList<SchedulableField>>();
        private readonly Dictionary<ElementId, List<SchedulableField>> m_chosen = new Dictionary<ElementId, List<SchedulableField>>();
        private readonly CheckedListBox clbCategories = new CheckedListBox { Name = "clbCategories", CheckOnClick = true };
        private readonly CheckedListBox clbFields = new CheckedListBox { Name = "clbFields", CheckOnClick = true };
        private bool m_filling;

        public FormBom(UIDocument uidoc)
        {
            m_doc = uidoc.Document;
            Text = "BOM 일람표";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new System.Drawing.Size(420, 340);

            m_categories = new FilteredElementCollector(m_doc).WhereElementIsNotElementType().ToElements()
                .Select(e => e.Category).Where(c => c != null && c.CategoryType == CategoryType.Model)
                .GroupBy(c => c.Id).Select(g => g.First()).OrderBy(c => c.Name).ToList();
            foreach (Category c in m_categories) clbCategories.Items.Add(c.Name);

            Controls.Add(new Label { Text = "카테고리", Left = 10, Top = 10, Width = 195 });
            Controls.Add(new Label { Text = "필드 (선택 순서)", Left = 215, Top = 10, Width = 195 });
            clbCategories.SetBounds(10, 30, 195, 250);
            clbFields.SetBounds(215, 30, 195, 250);
            Controls.Add(clbCategories);
            Controls.Add(clbFields);
            clbCategories.SelectedIndexChanged += (s, e) => ShowFields();
            clbFields.ItemCheck += FieldChecked;

            Button btnOK = new Button { Name = "btnOK", Text = "확인", DialogResult = DialogResult.OK };
            Button btnCancel = new Button { Name = "btnCancel", Text = "취소", DialogResult = DialogResult.Cancel };
            btnOK.SetBounds(240, 300, 80, 28);
            btnCancel.SetBounds(330, 300, 80, 28);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            btnOK.Click += (s, e) =>
            {
                SchCategories = clbCategories.CheckedIndices.Cast<int>().Select(i => m_categories[i].Id)
                    .ToDictionary(id => id, id => m_chosen.TryGetValue(id, out var l) ? l.ToList() : new List<SchedulableField>());
            };
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }

        private ElementId SelectedCategory => clbCategories.SelectedIndex < 0 ? null : m_categories[clbCategories.SelectedIndex].Id;

        /// <summary>The category's schedulable fields, read from a schedule made and rolled back at once.</summary>
        private IList<SchedulableField> FieldsOf(ElementId categoryId)
        {
            if (!m_fields.TryGetValue(categoryId, out var fields))
            {
                using (Transaction t = new Transaction(m_doc, "BOM fields"))
                {
                    t.Start();
                    fields = ViewSchedule.CreateSchedule(m_doc, categoryId).Definition.GetSchedulableFields();
                    t.RollBack();
                }
                m_fields[categoryId] = fields;
            }
            return fields;
        }

        private void ShowFields()
        {
            ElementId id = SelectedCategory;
            m_filling = true;
            clbFields.Items.Clear();
            if (id != null)
            {
                List<SchedulableField> chosen = m_chosen.TryGetValue(id, out var l) ? l : new List<SchedulableField>();
                foreach (SchedulableField f in FieldsOf(id))
                    clbFields.Items.Add(f.GetName(m_doc), chosen.Contains(f));
            }
            m_filling = false;
        }

        private void FieldChecked(object sender, ItemCheckEventArgs e)
        {
            ElementId id = SelectedCategory;
            if (m_filling || id == null) return;
            if (!m_chosen.TryGetValue(id, out var chosen)) m_chosen[id] = chosen = new List<SchedulableField>();
            SchedulableField field = FieldsOf(id)[e.Index];
            if (e.NewValue == CheckState.Checked) { if (!chosen.Contains(field)) chosen.Add(field); }
            else chosen.Remove(field);
        }
    }
}
