/*
 * Lets the palette show and edit the vertical scale of a swept-path graph as a double. A read
 * opens the graph in a transaction and returns yScale(). A write locks the document, reopens the
 * graph for write and hands the value to setYScale(). Any object that is not a graph yields 0.0 on
 * read and is left unchanged on write. The value is neither converted nor range-checked in this
 * class, so whatever the palette supplies reaches the graph as is.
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
        [ProgId("OPMZenvaNex.CustomProperty.12")]
        [Guid("8a5ca69c-2e37-461c-b7ea-8ee5b40bdb74")]
        [ClassInterface(ClassInterfaceType.None)]
        [ComDefaultInterface(typeof(IDynamicProperty2))]
        public partial class GraphYScaleProperty : BasicProperty, IDynamicProperty2
        {
            public GraphYScaleProperty()
            {
                this.GroupProperty = EPropertyGroup.eOpmCategoryNameGraph;
            }

            /// <summary>
            /// This must stay identical to the class's Guid attribute, which holds the same
            /// literal.
            /// </summary>
            public void GetGUID(out Guid propGUID)
            {
                propGUID = new Guid("8a5ca69c-2e37-461c-b7ea-8ee5b40bdb74");
            }

            public void GetDisplayName(out string szName)
            {
                szName = MiteroUiStrings.Instance().SweptPathPropertyGraphYScale;
            }

            public void IsPropertyEnabled(object pUnk, out int bEnabled)
            {
                // The entry is enabled for every object, and the next method keeps it editable.
                bEnabled = 1;
            }

            public void IsPropertyReadOnly(out int bReadonly)
            {
                bReadonly = 0;
            }
            public void GetDescription(out string szName)
            {
                szName = MiteroUiStrings.Instance().SweptPathPropertyGraphYScale;
            }

            public void GetCurrentValueType(out UInt16 varType)
            {
                // VT_R8 means the value travels as a double in both directions, and the setter's
                // unboxing cast depends on that.
                varType = (UInt16)VarEnum.VT_R8;
            }

            public void GetCurrentValueData(object pUnk, ref object pVarData)
            {
                // The default is boxed as a double, so even the early returns hand back data of
                // the reported type.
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
                            pVarData = pGraph.yScale();
                        }
                    }
                    finally
                    {
                        // The transaction is committed whether or not the object turned out to be
                        // a graph.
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

                // The document is locked around the write transaction, which opening the graph for
                // write from the palette requires.
                using (var docLock = doc.LockDocument())
                {
                    using (Transaction trans = doc.Database.TransactionManager.StartTransaction())
                    {
                        try
                        {
                            VelvoTix.ZenvaNexGraphMgd pGraph = (trans.GetObject(objID, OpenMode.ForWrite) as VelvoTix.ZenvaNexGraphMgd);
                            if (pGraph != null)
                            {
                                // varData must be a boxed double, because any other boxed numeric
                                // type throws in the cast and setYScale is then never reached.
                                pGraph.setYScale((double)varData);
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
                // Keeps the palette's sink, and the cast throws if the object does not implement
                // IDynamicPropertyNotify2.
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
            /// These explicit interface members forward to the public methods, so COM and .NET
            /// callers share the same behaviour.
            /// </summary>
            void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData)
            {
                GetCurrentValueData(pUnk, ref varData);
            }

            private IDynamicPropertyNotify2 m_pSink;
    }
}
