/*
 * Finds hanger family symbols in a Revit document and records which symbol draws hangers for each
 * MEP curve type, using extensible storage on the project information element. HangerFamilySet
 * gathers the ids of every symbol whose family name is in the hanger library list. SetSymbolIds
 * and GetSymbolIds share one list of at least six element ids in that storage, with one slot per
 * curve type at index (type value − 1). GetFamilysymbol returns a symbol already in the document
 * by family name, or loads the family from a hanger folder and activates its first symbol.
 * GetBuiltInCategory maps a curve type to the matching Revit category.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using WELBENO.Utils;
using PELROLIN.Revit.Tools.Cmd.Hanger;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;

namespace PELROLIN.Revit.Tools.Utils
{
    public class HangerFamilySymbol
    {
        public static HashSet<ElementId> HangerFamilySet(Document document)
        {
            // A null document or one without project information yields null rather than an empty
            // set, so callers must check for null.
            if ((null == document) || (null == document.ProjectInformation))
            {
                return null;
            }

            HashSet<ElementId> hashSet = new HashSet<ElementId>();

            List<string> hangerLibrary = Util.GetLibrary("Libraries\\Hanger", false);

            FilteredElementIterator hIter = new FilteredElementCollector(document).OfClass(typeof(FamilySymbol)).GetElementIterator();

            while (hIter.MoveNext())
            {
                FamilySymbol hSymbol = hIter.Current as FamilySymbol;

                if ((null != hSymbol) && (null != hSymbol.Family))
                {
                    // The match is on the exact family name, so every type of a library family is
                    // added, while a renamed family is not.
                    if (hangerLibrary.Contains(hSymbol.Family.Name))
                    {
                        hashSet.Add(hSymbol.Id);
                    }
                }
            }

            return hashSet;
        }

        /// <summary>
        /// 현재 문서에 hanger를 표시하기 위한 FamilySymbol Id를 등록한다.
        /// </summary>
        /// <param name="document">현재 문서</param>
        /// <param name="mepCurveType">MEPCurve 타입</param>
        /// <param name="symbolId">hanger를 표시하기 위한 FamilySymbol Id</param>
        /// <returns>셋팅 완료 여부</returns>
        public static bool SetSymbolIds(Document document, MEPCurveType mepCurveType,  ElementId symbolId, bool excuted)
        {
            // UnDefined is rejected here because its slot index would come out wrong in the
            // assignment below.
            if ((null == document) || (null == document.ProjectInformation) || (MEPCurveType.UnDefined == mepCurveType))
            {
                return false;
            }

            Transaction transaction = null;

            // When excuted is true the caller is expected to have a transaction open already;
            // otherwise this method opens and commits its own.
            if (false == excuted)
            {
                transaction = new Transaction(document, "Set Symbol Ids");
                transaction.Start();
            }

            IList<ElementId> symbolIds = null;

            Field field = HangerSchema.SetHangerSymbolIdsSchema().GetField("SymbolIds");

            Entity entity = document.ProjectInformation.GetEntity(HangerSchema.SetHangerSymbolIdsSchema());

            if (null != entity && true == entity.IsValid())
            {
                symbolIds = entity.Get<IList<ElementId>>(field);

                // A stored list shorter than six is cleared and refilled with invalid ids, so
                // earlier choices in it are lost, but every slot index below then exists.
                if (symbolIds.Count < 6)
                {
                    symbolIds.Clear();

                    for (int i = 0; i < 6; ++i)
                    {
                        symbolIds.Add(ElementId.InvalidElementId);
                    }
                }
            }
            else
            {
                // With no valid entity yet, a new one is built with six invalid ids, so slots
                // never set read back as InvalidElementId.
                entity = new Entity(HangerSchema.SetHangerSymbolIdsSchema());

                symbolIds = new List<ElementId>();
                for (int i = 0; i < 6; ++i)
                {
                    symbolIds.Add(ElementId.InvalidElementId);
                }
            }

            // Each curve type owns one slot: a type whose value is 3 writes index 2. Values must
            // fall from 1 to 6 for a list built here.
            symbolIds[(int)mepCurveType - 1] = symbolId;

            // Changing the entity alone does not store anything; SetEntity writes it back to the
            // project information element.
            entity.Set<IList<ElementId>>(field, symbolIds);

            document.ProjectInformation.SetEntity(entity);

            if (null != transaction)
            {
                transaction.Commit();
            }

            return true;
        }

        /// <summary>
        /// 현재 문서에 hanger를 표시하기 위한 FamilySymbol Id를 돌려준다.
        /// </summary>
        /// <param name="document">현재 문서</param>
        /// <param name="mepCurveType">MEPCurve 타입</param>
        /// <returns>symbol Id</returns>
        public static ElementId GetSymbolIds(Document document, MEPCurveType mepCurveType)
        {
            if ((null == document) || (null == document.ProjectInformation) || (MEPCurveType.UnDefined == mepCurveType))
            {
                return ElementId.InvalidElementId;
            }

            Entity entity = document.ProjectInformation.GetEntity(HangerSchema.SetHangerSymbolIdsSchema());

            // No stored entity means no symbol has been registered yet for any curve type.
            if (null == entity || false == entity.IsValid())
            {
                return ElementId.InvalidElementId;
            }

            Field field = HangerSchema.SetHangerSymbolIdsSchema().GetField("SymbolIds");

            IList<ElementId> symbolIds = entity.Get<IList<ElementId>>(field);

            // A missing or short list is read as nothing set, the same rule SetSymbolIds uses
            // before it refills the list.
            if ((null == symbolIds) || (symbolIds.Count < 6))
            {
                return ElementId.InvalidElementId;
            }

            return symbolIds[(int)mepCurveType - 1];
        }


        /// <summary>
        /// MEPCurveType 으로 부터 BuiltInCategory를 반환한다.
        /// </summary>
        /// <param name="mepCrvType">MEPCurveType 값</param>
        /// <returns>MEPCurveType에 해당되는 BuiltInCategory</returns>
        internal static BuiltInCategory GetBuiltInCategory(MEPCurveType mepCrvType)
        {
            // Any type not named in the switch, such as a duct, falls back to duct accessories.
            BuiltInCategory builtInCategory = BuiltInCategory.OST_DuctAccessory;

            switch (mepCrvType)
            {
                case MEPCurveType.Pipe:
                    builtInCategory = BuiltInCategory.OST_PipeAccessory;
                    break;
                case MEPCurveType.Conduit:
                    builtInCategory = BuiltInCategory.OST_ConduitFitting;
                    break;
                case MEPCurveType.CableTray:
                    builtInCategory = BuiltInCategory.OST_CableTrayFitting;
                    break;
                default:
                    builtInCategory = BuiltInCategory.OST_DuctAccessory;
                    break;
            }

            return builtInCategory;
        }

        /// <summary>
        /// 파라미터로 함별 Type의 FamilySymbol 객체를 찾는다. 찾지 못할 경우 Loading 시도한다.
        /// </summary>
        /// <param name="document">Document</param>
        /// <param name="mepCurveType">MEPCurve 타입</param>
        /// <param name="familyName">로딩할 Family 이름</param>
        /// <returns>FamilySymbol 객체</returns>
        internal static FamilySymbol GetFamilysymbol(Document document, MEPCurveType mepCurveType, string familyName)
        {
            FilteredElementIterator iter = new FilteredElementCollector(document).OfClass(typeof(FamilySymbol)).GetElementIterator();

            while (iter.MoveNext())
            {
                FamilySymbol symbol = iter.Current as FamilySymbol;

                if ((null != symbol) && (null != symbol.Family))
                {
                    // The first symbol found whose family name matches is returned, whatever its
                    // type name.
                    if (symbol.Family.Name == familyName)
                    {
                        return symbol;
                    }
                }
            }


            string revitVersion = document.Application.VersionNumber.ToString();

            // The file looked for is the hanger folder, then a subfolder named after the running
            // Revit version number, then familyName with the .rfa extension.
            string familyPath = System.IO.Path.Combine(HangerSettings.GetHangerFolder() + @"\" + revitVersion, familyName + ".rfa");

            if (false == System.IO.File.Exists(familyPath))
            {
                return null;
            }

            Family family = null;

            // When loading fails the method returns null, the same as when the file is missing.
            if (document.LoadFamily(familyPath, out family))
            {
                FamilySymbol matchedFamilySymbol = null;

                // Only the first symbol of the loaded family is activated and returned; a family
                // with no symbols gives null.
                foreach (FamilySymbol symbol in Util.GetFamilySymbols(document, family))
                {
                    matchedFamilySymbol = symbol;

                    Util.Activate(matchedFamilySymbol);

                    return matchedFamilySymbol;
                }

                return matchedFamilySymbol;
            }

            return null;
        }
    }
}
