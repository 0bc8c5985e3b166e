#region Namespaces
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using WELBENO.Utils;
using Parameter = Autodesk.Revit.DB.Parameter;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using DialogResult = System.Windows.Forms.DialogResult;
using Application = Autodesk.Revit.ApplicationServices.Application;
using View = Autodesk.Revit.DB.View;

#endregion

namespace PELROLIN
{
    /// <summary>
    /// Command that collects the elements of the active view, opens the filter form, then reduces
    /// those elements through the bundles and root logic held in this instance.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class VisibleFilter : IExternalCommand
    {
        private UIApplication uiapp;
        private UIDocument uidoc;
        private Autodesk.Revit.ApplicationServices.Application app = null;
        public List<Element> result = new List<Element>();
        public List<PELROLIN.Revit.Tools.Cmd.Filter.Bundle> bundles = new List<PELROLIN.Revit.Tools.Cmd.Filter.Bundle>();
        public int rootLogic = 0;

        /// <summary>
        /// Static fields outlive a single run of the command, so Execute clears the lists first;
        /// duplicates in the list of categories are kept.
        /// </summary>
        public static Document doc = null;
        public static List<Category> currentViewElementsCatList = new List<Category>();
        public static List<string> currentViewElementsCatName = new List<string>();

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            //권한 체크
            if (!PELROLIN.Revit.Tools.WorkMain.GetInstance().IsValid) return Autodesk.Revit.UI.Result.Succeeded;

            if (commandData.Application.ActiveUIDocument.Document == null)
            {
                message = "현재 활성화된 뷰가 없습니다.";
                return Result.Failed;
            }

            uiapp = commandData.Application;
            uidoc = uiapp.ActiveUIDocument;
            app = uiapp.Application;
            doc = uidoc.Document;
            currentViewElementsCatList.Clear();
            currentViewElementsCatName.Clear();

            // Collector scoped to the active view, so only elements visible in that view are
            // candidates for filtering.
            IList<Element> elementsInView = new FilteredElementCollector(doc, doc.ActiveView.Id).WhereElementIsNotElementType().ToElements();
            // 뷰에 있는 카테고리 목록 
            foreach (Element element in elementsInView)
            {
                // Elements without a category cannot match any filter, because every comparison
                // keys on the category name.
                if (element.Category != null)
                {
                    currentViewElementsCatList.Add(element.Category);
                    // 중복제거한 카테고리명
                    currentViewElementsCatName.Add(element.Category.Name);
                }
            }
            // Only the names are de-duplicated; a view with 40 walls yields 40 list entries but a
            // single "Walls" name.
            currentViewElementsCatName = currentViewElementsCatName.Distinct().ToList();

            // 폼 보여주고 대기
            PELROLIN.Revit.Tools.Cmd.Filter.FilterForm fltrForm = new PELROLIN.Revit.Tools.Cmd.Filter.FilterForm();
            fltrForm.doc = doc;
            fltrForm.vft = this;
            if (fltrForm.ShowDialog() != DialogResult.OK) return Result.Cancelled;

            // Filtering runs after the form closes with OK and uses the bundles and rootLogic the
            // form handed to this instance; the matching elements are selected.
            result = FilteringRootLogical(elementsInView.ToList());
            uidoc.Selection.SetElementIds(result.Select(x => x.Id).ToList());

            return Autodesk.Revit.UI.Result.Succeeded;
        }

        /// <summary>
        /// 선형배치에 따른 element 필터링 (param 비교값)
        /// </summary>
        public IList<Element> FilteringParamValue(IList<Element> elements, PELROLIN.Revit.Tools.Cmd.Filter.Data data)
        {
            // The comparison code selects the operator as the form's list reads: 0 equal, 1 not
            // equal, 2 greater, 3 greater or equal, 4 less, 5 less or equal.
            string category = data.category;
            string parameter = data.parameter;
            int comparison = data.comparison;
            double value;
            // On a failed parse the message is shown but filtering continues with value 0, so
            // "abc" compares every parameter against 0.
            if (!double.TryParse(data.value, out value))
            {
                MessageBox.Show("Value값 변환 오류");
            }

            IList<Element> res = new List<Element>();
            foreach (Element element in elements)
            {
                // Category is matched by display name, so a filter only hits elements whose
                // category name equals the stored text exactly.
                if (element.Category != null && element.Category.Name == category)
                {
                    // 선택한 카테고리명과 해당 element의 카테고리명이 같은것만 실시
                    Parameter param = element.LookupParameter(parameter);
                    // Lengths are compared in whole millimetres, areas in whole m², volumes in whole m³, angles in whole degrees, integers and element ids by their integer value, as the form offers values.
                    double pv = param == null ? 0
                        : param.StorageType == StorageType.Double ? Math.Round(Unit.FromInternal(param.AsDouble(), param.Definition.GetDataType()))
                        : param.StorageType == StorageType.Integer ? param.AsInteger()
                        : param.StorageType == StorageType.ElementId ? param.AsElementId().IntegerValue : param.AsDouble();
                    switch (comparison)
                    {
                        case 0:
                            // Equality goes through a tolerance compare.
                            if (param != null && WELBENO.Utils.Util.fuzzyEqual(pv, value))
                            {
                                res.Add(element);
                            }
                            break;
                        case 1:
                            if (param != null && !WELBENO.Utils.Util.fuzzyEqual(pv, value))
                            {
                                res.Add(element);
                            }
                            break;
                        case 2:
                            if (param != null && pv > value)
                            {
                                res.Add(element);
                            }
                            break;
                        case 3:
                            if (param != null && pv >= value)
                            {
                                res.Add(element);
                            }
                            break;
                        case 4:
                            if (param != null && pv < value)
                            {
                                res.Add(element);
                            }
                            break;
                        case 5:
                            if (param != null && pv <= value)
                            {
                                res.Add(element);
                            }
                            break;
                        default:
                            // An unknown operator shows this message once per filter, at its
                            // first element of the matching category, and matches nothing.
                            MessageBox.Show("비교연산자를 선택해주세요.");
                            return res;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// 통합묶음 단위로 필터링
        /// </summary>
        /// <param name="bundle"></param>
        /// <param name="oneBundleElements"></param>
        /// <returns></returns>
        public List<Element> FilteringLogical(PELROLIN.Revit.Tools.Cmd.Filter.Bundle bundle, IList<Element> oneBundleElements)
        {
            // Logical 0 intersects the per-filter results and 1 unions them; any other value shows
            // a message and returns an empty list.
            int logical = bundle.logical;
            List<PELROLIN.Revit.Tools.Cmd.Filter.Data> data = bundle.data;

            List<List<Element>> resList = new List<List<Element>>();
            List<Element> lhsList;
            List<Element> rhsList = new List<Element>();

            foreach (var d in data)
            {
                // Each filter in the bundle runs against the same input list, giving one result
                // list per filter in the bundle's order.
                resList.Add(FilteringParamValue(oneBundleElements, d).ToList());
            }
            lhsList = null;
            rhsList = new List<Element>();
            if (logical == 0)
            {
                foreach (var l in resList)
                {
                    if (lhsList == null)
                    {
                        // The first result seeds the accumulator, so a bundle with a single filter
                        // returns that filter's result unchanged.
                        lhsList = l;
                    }
                    else
                    {
                        rhsList = l;
                        lhsList = DuplicateElement(rhsList, lhsList);
                    }
                }
            }
            else if (logical == 1)
            {
                foreach (var l in resList)
                {
                    if (lhsList == null)
                    {
                        lhsList = l;
                    }
                    else
                    {
                        rhsList = l;
                        // Union uses the default Element equality, which can keep two wrappers of
                        // one element; the intersection path compares by ElementId.
                        lhsList = rhsList.Union(lhsList).ToList();
                    }
                }
            }
            else
            {
                MessageBox.Show("논리연산자를 선택해주세요.");
            }
            // A bundle with no filters leaves lhsList null, so an empty list is returned instead.
            return lhsList ?? new List<Element>();
        }

        /// <summary>
        /// 통합묶음에 대한 최종 필터링
        /// </summary>
        /// <param name="elementsInView"></param>
        /// <returns></returns>
        public List<Element> FilteringRootLogical(List<Element> elementsInView)
        {
            List<List<Element>> resList = new List<List<Element>>();// 묶음별 필터링 결과
            List<Element> lhsList = null; // 최종 결과 리스트
            // step.1 통합묶음 단위로 필터링
            foreach (var bundle in bundles)
            {
                List<Element> oneBundleElements = null;
                // Each filter pre-narrows the view elements and then the whole bundle is applied
                // again on that subset; successive rounds are joined by the bundle's own logic.
                foreach (var data in bundle.data)// 통합묶음 내에서 단위필터들을 하나씩 적용
                {
                    List<Element> rhsList = new List<Element>();// 중간단계 결과 리스트

                    IList<Element> filteredList = FilteringParamValue(elementsInView, data);
                    if (oneBundleElements == null)
                    {
                        oneBundleElements = FilteringLogical(bundle, filteredList);
                    }
                    else
                    {
                        rhsList = FilteringLogical(bundle, filteredList);

                        // lhsList와 rhsList에 남은 원소가 중복되는 요소들
                        oneBundleElements = bundle.logical == 1 ? rhsList.Union(oneBundleElements).ToList() : DuplicateElement(rhsList, oneBundleElements);
                    }
                }

                // An empty bundle contributes an empty list, which makes an AND at root level
                // return nothing.
                resList.Add(oneBundleElements ?? new List<Element>());
            }
            // step.2 최종 필터링
            // logical==0 이면 and, logical==1 이면 or
            if (rootLogic == 0)
            {
                foreach (var item in resList)
                {
                    List<Element> rhsList = new List<Element>();
                    if (lhsList == null)
                    {
                        lhsList = item;
                    }
                    else
                    {
                        rhsList = item;

                        // lhsList와 rhsList에 남은 원소가 중복되는 요소들
                        lhsList = DuplicateElement(rhsList, lhsList);
                    }
                }
            }
            else if (rootLogic == 1)
            {
                foreach (var item in resList)
                {
                    List<Element> rhsList = new List<Element>();
                    if (lhsList == null)
                    {
                        lhsList = item;
                    }
                    else
                    {
                        rhsList = item;

                        // lhsList와 rhsList에 남은 원소가 합쳐지는 요소들
                        lhsList = rhsList.Union(lhsList).ToList();
                    }
                }
            }
            else
            {
                MessageBox.Show("논리연산자를 선택해주세요.");
            }
            return lhsList ?? new List<Element>();
        }

        /// <summary>
        /// 리스트 간에 중복되는 Element 구하기 (교집합)
        /// </summary>
        public List<Element> DuplicateElement(List<Element> list1, List<Element> list2)
        {
            // 두 번째 리스트의 원소를 저장하기 위한 HashSet
            HashSet<ElementId> set = new HashSet<ElementId>(list2.Select(x => x.Id));

            // 첫 번째 리스트에서 두 번째 리스트와 중복되는 원소만 추출
            /// - Where : 조건에 맞는 원소를 찾기 / Contains : 원소 x가 들어있는지 확인
            return list1.Where(x => set.Contains(x.Id)).ToList();
        }
    }
}
