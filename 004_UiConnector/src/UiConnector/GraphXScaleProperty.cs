/*
 * Lets the palette show and edit the horizontal scale of a swept-path graph as a double. A read
 * opens the graph in a transaction and returns xScale(). A write locks the document, reopens the
 * graph for write and passes the new value to setXScale(). Objects that are not graphs are ignored
 * in both directions: the read returns 0.0 and the write changes nothing. The value passes through
 * unchanged, with no unit conversion or range check here.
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
        [ProgId("OPMZenvaNex.CustomProperty.11")]
        [Guid("f782e01b-61e1-4dd8-8aee-0f3a68a58497")]
        [ClassInterface(ClassInterfaceType.None)]
        [ComDefaultInterface(typeof(IDynamicProperty2))]
        public partial class GraphXScaleProperty : BasicProperty, IDynamicProperty2
        {
            public GraphXScaleProperty()
            {
                this.GroupProperty = EPropertyGroup.eOpmCategoryNameGraph;
            }

            /// <summary>
            /// This has to equal the class's Guid attribute, because both hold the same literal.
            /// </summary>
            public void GetGUID(out Guid propGUID)
            {
                propGUID = new Guid("f782e01b-61e1-4dd8-8aee-0f3a68a58497");
            }

            public void GetDisplayName(out string szName)
            {
                szName = MiteroUiStrings.Instance().SweptPathPropertyGraphXScale;
            }

            public void IsPropertyEnabled(object pUnk, out int bEnabled)
            {
                // The entry is always enabled and, per the next method, always editable, for any
                // selected object.
                bEnabled = 1;
            }

            public void IsPropertyReadOnly(out int bReadonly)
            {
                bReadonly = 0;
            }
            public void GetDescription(out string szName)
            {
                szName = MiteroUiStrings.Instance().SweptPathPropertyGraphXScale;
            }

            public void GetCurrentValueType(out UInt16 varType)
            {
                // VT_R8 makes the value travel as a double, which the setter relies on when it
                // unboxes varData.
                varType = (UInt16)VarEnum.VT_R8;
            }

            public void GetCurrentValueData(object pUnk, ref object pVarData)
            {
                // The default is boxed as a double, so the data matches the reported VT_R8 type
                // even on the early returns.
                pVarData = (double)0;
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
                            pVarData = pGraph.xScale();
                        }
                    }
                    finally
                    {
                        // The commit runs even when the object was not a graph and nothing was
                        // read.
                        trans.Commit();
                    }
                }
            }

            public void SetCurrentValueData(object pUnk, object varData)
            {
                Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                ObjectId objID = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
                if (objID.IsNull)
                {
                    return;
                }

                // The lock is taken before the write transaction starts, and opening the graph for
                // write from the palette depends on it.
                using (var docLock = doc.LockDocument())
                {
                    using (Transaction trans = doc.Database.TransactionManager.StartTransaction())
                    {
                        try
                        {
                            VelvoTix.ZenvaNexGraphMgd pGraph = (trans.GetObject(objID, OpenMode.ForWrite) as VelvoTix.ZenvaNexGraphMgd);
                            if (pGraph != null)
                            {
                                // varData must be a boxed double. A boxed int or float makes the
                                // unboxing throw before setXScale runs, so the graph keeps its old
                                // value.
                                pGraph.setXScale((double)varData);
                            }
                        }
                        finally
                        {
                            trans.Commit();
                        }
                    }
                }
            }

            public void Connect(object pSink)
            {
                // Stores the sink from the palette, and the cast throws if the object does not
                // implement IDynamicPropertyNotify2.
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
            /// These explicit interface members forward to the public methods, so both call routes
            /// share one implementation.
            /// </summary>
            void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData)
            {
                GetCurrentValueData(pUnk, ref varData);
            }

            private IDynamicPropertyNotify2 m_pSink;
    }
}
