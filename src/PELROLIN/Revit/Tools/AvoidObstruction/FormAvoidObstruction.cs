/*
 * Collects two sets of MEP elements in Revit, the obstructions and the runs that must avoid them,
 * along with an avoidance direction, an angle and a clearance height, and hands them to a Resolver
 * that runs through an external event. Obstructions have to be picked first. Picking the avoidance
 * elements then triggers AvoidObstruction, which builds the Resolver from the two shared lists and
 * the settings, queues it on the handler's request, raises the event and locks the form until
 * WakeUp unlocks it. Direction, angle, height and the link-model flag are written through Reg
 * whenever a control changes and read back in Load, so they carry over to the next time the form
 * opens.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using PELROLIN.Revit.Tools.Utils;
using WELBENO.Utils;
using System.Linq;

namespace PELROLIN.Revit.Tools.AvoidObstruction
{
    public partial class FormAvoidObstruction : System.Windows.Forms.Form
    {
        /// <summary>
        /// Taken from the active UI document when the form is built and never reassigned, so all
        /// picking goes through this document's Selection.
        /// </summary>
        private UIDocument m_rvtUIDoc;
        private Document m_rvtDoc;
        private Autodesk.Revit.ApplicationServices.Application m_rvtApp;
        /// <summary>
        /// Current avoidance direction. The radio handlers and Load set it; the avoidance pick
        /// reads it to choose a picking mode, and AvoidObstruction passes it to the Resolver.
        /// </summary>
        private EnumAvoidObstructionType m_AvoidObstructinType;
        /// <summary>
        /// The handler and the event work as a pair: the Resolver is placed on m_Handler.Request,
        /// and m_ExEvent.Raise asks Revit to call the handler later in an API context where the
        /// model can change.
        /// </summary>
        private WELBENORequestHandler m_Handler;
        private ExternalEvent m_ExEvent;
        public UIDocument uidoc { get; set; }

        public FormAvoidObstruction(UIApplication uiapp, ExternalEvent exEvent, WELBENORequestHandler handler)
        {
            this.m_rvtApp = uiapp.Application;
            this.m_rvtUIDoc = uiapp.ActiveUIDocument;
            this.m_rvtDoc = m_rvtUIDoc.Document;
            InitializeComponent();
            m_Handler = handler;
            m_ExEvent = exEvent;
            // The lists are created before the form can be shown, and both button handlers rely on
            // them not being null.
            m_ListObstructionElement = new List<WELBENOIntersectorElement>();
            m_ListAvoidanceElement = new List<WELBENOIntersectorElement>();
        }

        /// <summary>
        /// Enables or disables every control placed directly on the form; all controls here are
        /// top-level, so this locks or unlocks the whole dialog.
        /// </summary>
        private void EnableCommands(bool status)
        {
            foreach (System.Windows.Forms.Control ctl in Controls)
            {
                ctl.Enabled = status;
            }

            if (!status)
            {
            }
        }

        /// <summary>
        /// Public counterpart to the lock at the end of AvoidObstruction; the form never calls it
        /// itself, so the controls stay disabled until outside code does.
        /// </summary>
        public void WakeUp()
        {
            EnableCommands(true);
        }

        /// <summary>
        /// Obstruction elements from the latest pick. They are handed to the Resolver in
        /// AvoidObstruction and emptied at the start of each new obstruction pick.
        /// </summary>
        List<WELBENOIntersectorElement> m_ListObstructionElement = null;
        private void buttonSelectObstructionElement_Click(object sender, EventArgs e)
        {
            try
            {
                List<Type> filterTypes = new List<Type>();
                filterTypes.Add(typeof(Autodesk.Revit.DB.Mechanical.Duct));
                filterTypes.Add(typeof(Autodesk.Revit.DB.Plumbing.Pipe));
                filterTypes.Add(typeof(Autodesk.Revit.DB.Electrical.CableTray));
                filterTypes.Add(typeof(Autodesk.Revit.DB.Electrical.Conduit));
                filterTypes.Add(typeof(Autodesk.Revit.DB.FamilyInstance));
                filterTypes.Add(typeof(Autodesk.Revit.DB.RevitLinkInstance));

                // Cleared before picking, so cancelling the pick leaves no obstructions selected.
                m_ListObstructionElement.Clear();
                string strPromptSelectObstructionElement = Properties.Resources.SelectObstructionElement;
                IList<Reference> ElementListFrom = null;
                try
                {
                    // In link mode PointOnElement is used, so a pick inside a linked model yields
                    // a reference whose ElementId is the link instance and whose LinkedElementId
                    // is the element in the linked document; both are resolved below.
                    if (checkBoxLinkModel.Checked)
                    {
                        ElementListFrom = m_rvtUIDoc.Selection.PickObjects(ObjectType.PointOnElement, new AvoidObstructionSelectionFilter(filterTypes), strPromptSelectObstructionElement);
                    }
                    else
                    {
                        ElementListFrom = m_rvtUIDoc.Selection.PickObjects(ObjectType.Element, new AvoidObstructionSelectionFilter(filterTypes), strPromptSelectObstructionElement);
                    }
                }
                catch
                {
                    // PickObjects throws when the user cancels; any failure here ends the handler
                    // without a message.
                    return;
                }

                if (ElementListFrom != null)
                {
                    List<Reference> ElementListFromSafe = ElementListFrom.ToList();
                    foreach (Reference rFrom in ElementListFromSafe)
                    {
                        Element eFrom = m_rvtDoc.GetElement(rFrom.ElementId);
                        if (eFrom != null)
                        {
                            if (checkBoxLinkModel.Checked)
                            {
                                // In link mode only picks on a link instance are kept; an element
                                // picked in the host model fails the cast and is skipped.
                                RevitLinkInstance rvtLinkInstance = eFrom as RevitLinkInstance;
                                if (rvtLinkInstance != null)
                                {
                                    Document docLink =  rvtLinkInstance.GetLinkDocument();
                                    // The element id is only meaningful in the linked document, so
                                    // the element is fetched there and stored together with that
                                    // document and its link instance.
                                    eFrom = docLink.GetElement(rFrom.LinkedElementId);
                                    WELBENOIntersectorElement ele = new WELBENOIntersectorElement(eFrom, null, docLink);
                                    ele.SetRevitLinkInstance(rvtLinkInstance);
                                    m_ListObstructionElement.Add(ele);
                                }
                            }
                            else
                            {
                                // Host elements carry no linked document, and no pick point is
                                // recorded for obstructions in either mode.
                                m_ListObstructionElement.Add(new WELBENOIntersectorElement(eFrom, null, null));
                            }
                        }
                    }
                }
            }
            catch (System.Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
            // The caption shows the count; for example, three picked elements give the resource
            // text followed by "(3)".
            buttonSelectObstructionElement.Text = string.Format("{0}({1})", Properties.Resources.BtnSelecObstructionElement, m_ListObstructionElement.Count());
        }
        List<WELBENOIntersectorElement> m_ListAvoidanceElement = null;
        private void buttonSelectAvoidElement_Click(object sender, EventArgs e)
        {
            try
            {
                #region 간섭요소가 선택되었는지 체크
                // Obstructions must be chosen first, because finishing the avoidance pick starts
                // the resolve right away.
                if (m_ListObstructionElement.Count < 1)
                {
                    MessageBox.Show(Properties.Resources.FirstSelectInterferenceElement);
                    return;
                }
                #endregion
                m_ListAvoidanceElement.Clear();

                // Resets the caption to a count of 0 before the new pick begins.
                buttonSelectAvoidElement.Text = string.Format("{0}({1})", Properties.Resources.BtnSelectAvoidanceElement, m_ListAvoidanceElement.Count());
                string strPromptSelectAvoidElement = Properties.Resources.SelectAvoidanceElement;
                List<Type> filterTypesAvoid = new List<Type>();
                filterTypesAvoid.Add(typeof(Autodesk.Revit.DB.Mechanical.Duct));
                filterTypesAvoid.Add(typeof(Autodesk.Revit.DB.Plumbing.Pipe));
                filterTypesAvoid.Add(typeof(Autodesk.Revit.DB.Electrical.CableTray));
                filterTypesAvoid.Add(typeof(Autodesk.Revit.DB.Electrical.Conduit));

                m_ListAvoidanceElement.Clear();
                List<Reference> ElementListFrom = new List<Reference>();
                // Avoid_Up and Avoid_Dn pick one element per click in a loop and keep each clicked
                // point; the other directions use a single multi-pick.
                if (m_AvoidObstructinType == EnumAvoidObstructionType.Avoid_Up || m_AvoidObstructinType == EnumAvoidObstructionType.Avoid_Dn)
                {
                    try
                    {
                        Reference rFrom = null;
                        // PickObject throws when the user cancels, so in practice this loop ends
                        // on cancellation, and that cancellation is what starts the resolve.
                        while ((rFrom = m_rvtUIDoc.Selection.PickObject(ObjectType.Element, new AvoidObstructionSelectionFilter(filterTypesAvoid), Properties.Resources.SelectAvoidanceElement)) != null)
                        {
                            Element eFrom = m_rvtDoc.GetElement(rFrom.ElementId);
                            if (eFrom != null)
                            {
                                // Clicking an element already in the list adds nothing, so each
                                // element keeps the point of its first click.
                                WELBENOIntersectorElement welbenoElement = m_ListAvoidanceElement.Find(x => x.Id == eFrom.Id);
                                if (welbenoElement == null)
                                {
                                    m_ListAvoidanceElement.Add(new WELBENOIntersectorElement(eFrom, new XYZ(rFrom.GlobalPoint.X, rFrom.GlobalPoint.Y, rFrom.GlobalPoint.Z), null));
                                }
                            }
                            rFrom = null;
                            // The caption updates after every click, so the running count is
                            // visible while picking.
                            buttonSelectAvoidElement.Text = string.Format("{0}({1})", Properties.Resources.BtnSelectAvoidanceElement, m_ListAvoidanceElement.Count());
                        }
                    }
                    catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                    {
                        // Escape ends the pick loop and runs the resolve, even when no avoidance
                        // element was picked.
                        AvoidObstruction();
                        return;
                    }
                    catch (System.Exception exc)
                    {
                        MessageBox.Show(exc.Message);
                        return;
                    }
                }
                else
                {
                    // Cancelling this multi-pick throws OperationCanceledException, which reaches
                    // the outer catch and is shown as a message; no resolve runs.
                    IList<Reference> pickedReferences = m_rvtUIDoc.Selection.PickObjects(ObjectType.Element, new AvoidObstructionSelectionFilter(filterTypesAvoid), Properties.Resources.SelectAvoidanceElement);
                    foreach(var item in pickedReferences)
                        ElementListFrom.Add(item);

                    if (ElementListFrom != null)
                    {
                        List<Reference> ElementListFromSafe = ElementListFrom.ToList();
                        foreach (Reference rFrom in ElementListFromSafe)
                        {
                            Element eFrom = m_rvtDoc.GetElement(rFrom.ElementId);
                            if(eFrom != null)
                                m_ListAvoidanceElement.Add(new WELBENOIntersectorElement(eFrom, rFrom.GlobalPoint, null));
                        }
                        try
                        {
                            buttonSelectAvoidElement.Text = string.Format("{0}({1})", Properties.Resources.BtnSelectAvoidanceElement, m_ListAvoidanceElement.Count());
                            // Unlike the Up/Dn mode, the resolve starts as soon as the multi-pick
                            // is confirmed.
                            AvoidObstruction(); 
                        }
                        catch (Exception exc)
                        {
                            MessageBox.Show(exc.Message);
                        }
                        finally
                        {
                        }
                    }
                }
            }
            catch (System.Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
        }

        private void AvoidObstruction()
        {
            Resolver resolver = new Resolver(this.m_rvtDoc);
            resolver.SetAvoidObstructionType(m_AvoidObstructinType);
            // Stored settings take precedence over the controls: when Reg holds an angle string,
            // it is parsed; otherwise the control value is used. Because ValueChanged writes the
            // control value back, the two normally agree; for example, setting the angle to 60
            // stores "60" and the resolver gets 60.0.
            if (Reg.getReg("Avoid_Angle") == "" || Reg.getReg("Avoid_Angle") == string.Empty)
                resolver.UpDownAngle = System.Convert.ToDouble(this.numericUpDownAngle.Value);
            else
                resolver.UpDownAngle = System.Convert.ToDouble(Reg.getReg("Avoid_Angle"));

            // The clearance height follows the same rule. Its control ranges from -5000 to 5000 in
            // steps of 5 and starts at 50.
            if (Reg.getReg("Avoid_Height") == "" || Reg.getReg("Avoid_Height") == string.Empty)
                resolver.UpDownFreeSpaceHeight = System.Convert.ToDouble(this.numericUpDownFreeSpaceHeight.Value);
            else
                resolver.UpDownFreeSpaceHeight = System.Convert.ToDouble(Reg.getReg("Avoid_Height"));

            // Both lists go to the Resolver by ref; the form keeps using these same list objects
            // and clears them at the start of the next pick.
            resolver.SetElement(ref m_ListObstructionElement, ref m_ListAvoidanceElement);
            this.m_Handler.Request.Make(resolver);
            // Raise only queues the event and Revit runs the handler later, so the controls are
            // locked right after until WakeUp is called.
            m_ExEvent.Raise();
            this.EnableCommands(false);
        }


        /// <summary>
        /// Each direction handler stores a code under AvoidObstructinType: 1 for UpDn, 2 for Up, 3
        /// for Dn, 4 for DnUp, and 5 and 6 for the Up_ and Dn_ variants. Load casts the stored
        /// number straight back to the enum.
        /// </summary>
        private void radioButtonUpDn_CheckedChanged(object sender, EventArgs e)
        {
            m_AvoidObstructinType = EnumAvoidObstructionType.AvoidUpDn;
            Reg.setReg("AvoidObstructinType", "1");
        }

        private void radioButton_Up_CheckedChanged(object sender, EventArgs e)
        {
            m_AvoidObstructinType = EnumAvoidObstructionType.Avoid_Up;
            Reg.setReg("AvoidObstructinType", "2");
        }

        private void radioButton_Dn_CheckedChanged(object sender, EventArgs e)
        {
            m_AvoidObstructinType = EnumAvoidObstructionType.Avoid_Dn;
            Reg.setReg("AvoidObstructinType", "3");
        }

        private void radioButtonDnUp_CheckedChanged(object sender, EventArgs e)
        {
            m_AvoidObstructinType = EnumAvoidObstructionType.AvoidDnUp;
            Reg.setReg("AvoidObstructinType", "4");
        }

        private void radioButtonUp__CheckedChanged(object sender, EventArgs e)
        {
            m_AvoidObstructinType = EnumAvoidObstructionType.AvoidUp_;
            Reg.setReg("AvoidObstructinType", "5");
        }

        private void radioButtonDn__CheckedChanged(object sender, EventArgs e)
        {
            m_AvoidObstructinType = EnumAvoidObstructionType.AvoidDn_;
            Reg.setReg("AvoidObstructinType", "6");
        }

        private void FormAvoidObstruction_Load(object sender, EventArgs e)
        {
            // KeyPreview lets the form's KeyDown see Escape and Enter even when a child control
            // has focus.
            this.KeyPreview = true;
            string strAvoidObstructinType = Reg.getReg("AvoidObstructinType");
            int typeAvoid = 1;
            // A missing or non-numeric value falls back to AvoidUpDn; any number is cast directly,
            // so "2" gives the value the Up handler wrote.
            if (int.TryParse(strAvoidObstructinType, out typeAvoid))
                m_AvoidObstructinType = (EnumAvoidObstructionType)typeAvoid;
            else
                m_AvoidObstructinType = EnumAvoidObstructionType.AvoidUpDn;

            // Checking a radio button raises its CheckedChanged, which writes the same code back
            // to Reg. Codes with no button here (5, 6 or others) check UpDn instead, whose handler
            // then switches both the field and the stored code to AvoidUpDn.
            if (m_AvoidObstructinType == EnumAvoidObstructionType.AvoidUpDn)
                radioButtonUpDn.Checked = true;
            else if (m_AvoidObstructinType == EnumAvoidObstructionType.Avoid_Up)
                radioButton_Up.Checked = true;
            else if (m_AvoidObstructinType == EnumAvoidObstructionType.Avoid_Dn)
                radioButton_Dn.Checked = true;
            else if (m_AvoidObstructinType == EnumAvoidObstructionType.AvoidDnUp)
                radioButtonDnUp.Checked = true;
            else
                radioButtonUpDn.Checked = true;

            string strLinkModel = Reg.getReg("checkBoxLinkModel");
            // Any stored value other than "1", including none, leaves link mode off; turning it on
            // fires the handler, which writes "1" back.
            this.checkBoxLinkModel.Checked = strLinkModel == "1" ? true : false;
            // Runs whenever a height string is stored. The string must parse and lie within the
            // control's -5000 to 5000 range, and assigning Value raises ValueChanged, which stores
            // it again.
            if (Reg.getReg("Avoid_Height") != "" || Reg.getReg("Avoid_Height") != string.Empty)
            {
                double height = System.Convert.ToDouble(Reg.getReg("Avoid_Height"));
                this.numericUpDownFreeSpaceHeight.Value = (decimal)height;
            }
            if (Reg.getReg("Avoid_Angle") != "" || Reg.getReg("Avoid_Angle") != string.Empty)
            {
                // The angle is parsed as an integer and must lie in the control's 15 to 90 range;
                // the default of 45 stays when nothing is stored.
                double angle = System.Convert.ToInt32(Reg.getReg("Avoid_Angle"));
                numericUpDownAngle.Value = (decimal)angle;
            }
        }

        private void numericUpDownFreeSpaceHeight_ValueChanged(object sender, EventArgs e)
        {
            // Every change is saved at once, so AvoidObstruction and the next Load both see it.
            Reg.setReg("Avoid_Height", this.numericUpDownFreeSpaceHeight.Value.ToString());
        }

        private void numericUpDownAngle_ValueChanged(object sender, EventArgs e)
        {
            Reg.setReg("Avoid_Angle", this.numericUpDownAngle.Value.ToString());
        }

        private void FormAvoidObstruction_KeyDown(object sender, KeyEventArgs e)
        {
            // Setting DialogResult closes the form when it was opened with ShowDialog.
            if (e.KeyCode == Keys.Escape)
            {
                DialogResult = DialogResult.Cancel;
            }
            else if (e.KeyCode == Keys.Return)
            {
                DialogResult = DialogResult.OK;
            }
        }

        private void checkBoxLinkModel_CheckedChanged(object sender, EventArgs e)
        {
            // Stored as "1" or "0", matching the check in Load.
            Reg.setReg("checkBoxLinkModel", this.checkBoxLinkModel.Checked ? "1" : "0");
        }
    }
}
