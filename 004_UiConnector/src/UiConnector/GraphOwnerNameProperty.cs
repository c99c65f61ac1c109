/*
 * Shows the name of the swept-path entity that a swept-path graph belongs to, as a read-only text
 * entry. The value is found inside one read transaction: the graph is opened, its sweptPathId() is
 * followed to the owning entity, and that entity's name is read. An empty string is shown when the
 * COM object cannot be resolved, the object is not a graph, or the owner id does not open as a
 * swept-path entity.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Brimerix.OPM;
using System;
using System.Runtime.InteropServices;

namespace UiConnector
{
        [ComVisible(true)]
        [ProgId("OPMZenvaNex.CustomProperty.10")]
        [Guid("cf6d1fcd-f038-44c9-b261-fef3a3661493")]
        [ClassInterface(ClassInterfaceType.None)]
        [ComDefaultInterface(typeof(IDynamicProperty2))]
        public partial class GraphOwnerNameProperty : BasicProperty, IDynamicProperty2
        {
            public GraphOwnerNameProperty()
            {
                this.GroupProperty = EPropertyGroup.eOpmCategoryNameGraph;
            }

            /// <summary>
            /// This must match the class's Guid attribute, which repeats the same literal.
            /// </summary>
            public void GetGUID(out Guid propGUID)
            {
                propGUID = new Guid("cf6d1fcd-f038-44c9-b261-fef3a3661493");
            }

            public void GetDisplayName(out string szName)
            {
                szName = MiteroUiStrings.Instance().SweptPathPropertyGraphOwnerName;
            }

            public void IsPropertyEnabled(object pUnk, out int bEnabled)
            {
                // The entry is enabled for every object, whatever pUnk refers to.
                bEnabled = 1;
            }

            public void IsPropertyReadOnly(out int bReadonly)
            {
                // The entry reports itself read-only, which matches the setter below making no
                // change to the drawing.
                bReadonly = 1;
            }
            public void GetDescription(out string szName)
            {
                szName = MiteroUiStrings.Instance().SweptPathPropertyGraphOwnerName;
            }

            public void GetCurrentValueType(out UInt16 varType)
            {
                // VT_BSTR matches the string placed in pVarData, both for the empty default and
                // for the owner's name.
                varType = (UInt16)VarEnum.VT_BSTR;
            }

            public void GetCurrentValueData(object pUnk, ref object pVarData)
            {
                pVarData = string.Empty;
                Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

                ObjectId objID = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
                if (objID.IsNull)
                {
                    return;
                }

                using (Transaction trans = doc.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        VelvoTix.ZenvaNexGraphMgd pGraph = (trans.GetObject(objID, OpenMode.ForRead) as VelvoTix.ZenvaNexGraphMgd);
                        if (pGraph != null)
                        {
                            // The owning entity is opened in the same transaction as the graph, so
                            // both objects are released together at the commit below.
                            ObjectId spId = pGraph.sweptPathId();
                            VelvoTix.ZenvaNexEntityMgd pSP = (!spId.IsNull && spId.IsValid && !spId.IsErased) ? (trans.GetObject(spId, OpenMode.ForRead) as VelvoTix.ZenvaNexEntityMgd) : null;
                            if (pSP != null)
                            {
                                pVarData = pSP.name();
                            }
                        }
                    }
                    finally
                    {
                        trans.Commit();
                    }
                }
            }

            /// <summary>
            /// This body is empty, so any call that arrives leaves the drawing untouched.
            /// </summary>
            public void SetCurrentValueData(object pUnk, object varData)
            {
             }

            public void Connect(object pSink)
            {
                // Stores the palette's notification sink, and the cast throws if the object does
                // not implement IDynamicPropertyNotify2.
                m_pSink = (IDynamicPropertyNotify2)pSink;
            }

            public void Disconnect()
            {
                m_pSink = null;
            }

            void IDynamicProperty2.GetDisplayName(out string name)
            {
                GetDisplayName(out name);
            }
            void IDynamicProperty2.GetDescription(out string description)
            {
                GetDescription(out description);
            }

            void IDynamicProperty2.GetCurrentValueName(out string name)
            {
                GetCurrentValueName(out name);
            }

            /// <summary>
            /// These explicit interface members forward to the public methods, so COM callers and
            /// .NET callers share one implementation.
            /// </summary>
            void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData)
            {
                GetCurrentValueData(pUnk, ref varData);
            }

            private IDynamicPropertyNotify2 m_pSink;
    }
}
