/*
 * Lets the palette show and edit the label height of a swept-path graph, rescaled by a factor
 * taken from the graph's owning swept path. Both read and write derive that factor from the first
 * generator's library units and drawing units, using the same chain of checks. The getter
 * multiplies the stored height by the factor, and the setter divides the entered value by it, so
 * the two directions are inverses. When the owner cannot be reached or has no generators, the
 * factor stays 1.0 and the height passes through unchanged.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Brimerix.OPM;
using VelvoTix;
using System;
using System.Runtime.InteropServices;

namespace UiConnector
{
        [ComVisible(true)]
        [ProgId("OPMZenvaNex.CustomProperty.13")]
        [Guid("b1086434-ff7c-4391-8166-2ed41a6e560d")]
        [ClassInterface(ClassInterfaceType.None)]
        [ComDefaultInterface(typeof(IDynamicProperty2))]
        public partial class GraphLabelsHeightProperty : BasicProperty, IDynamicProperty2
        {
            public GraphLabelsHeightProperty()
            {
                this.GroupProperty = EPropertyGroup.eOpmCategoryNameGraph;
            }

            /// <summary>
            /// This must match the class's Guid attribute, which carries the same literal.
            /// </summary>
            public void GetGUID(out Guid propGUID)
            {
                propGUID = new Guid("b1086434-ff7c-4391-8166-2ed41a6e560d");
            }

            public void GetDisplayName(out string szName)
            {
                szName = MiteroUiStrings.Instance().SweptPathPropertyGraphLabelsHeight;
            }

            public void IsPropertyEnabled(object pUnk, out int bEnabled)
            {
                bEnabled = 1;
            }

            public void IsPropertyReadOnly(out int bReadonly)
            {
                bReadonly = 0;
            }
            public void GetDescription(out string szName)
            {
                szName = MiteroUiStrings.Instance().SweptPathPropertyGraphLabelsHeight;
            }

            public void GetCurrentValueType(out UInt16 varType)
            {
                varType = (UInt16)VarEnum.VT_R8;
            }

            public void GetCurrentValueData(object pUnk, ref object pVarData)
            {
                // The default is a boxed double, returned when the object cannot be resolved or is
                // not a graph.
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
                        ZenvaNexGraphMgd pGraph = (trans.GetObject(objID, OpenMode.ForRead) as ZenvaNexGraphMgd);
                        if (pGraph != null)
                        {
                            // The factor stays 1.0 when the owner id is invalid, the owner is
                            // erased, the id does not open as a swept path, or the owner has no
                            // generators.
                            double scaleFactor = 1.0;
                            // Validity is checked before erasure, so IsErased is only asked of a
                            // valid id.
                            if (pGraph.sweptPathId().IsValid)
                            {
                                if (!pGraph.sweptPathId().IsErased)
                                {
                                    ZenvaNexEntityMgd pSweptPath = (trans.GetObject(pGraph.sweptPathId(), OpenMode.ForRead) as ZenvaNexEntityMgd);
                                    if (pSweptPath != null)
                                    {
                                        // Only the first generator decides the factor, and with
                                        // zero generators index 0 is never read.
                                        if (pSweptPath.generatorsCount() > 0)
                                        {
                                            // The factor depends on whether that generator's
                                            // library units are metric and on its drawing units.
                                            scaleFactor = VelvoTix.MiteroUtils.ScaleFactor(pSweptPath.generatorInfo(0).LibraryUnits == ELibraryUnits.eMetric, pSweptPath.generatorInfo(0).DrawingUnits);
                                        }
                                    }
                                }
                            }

                            // For example, with a factor of 2.0 and a stored labelsHeight() of
                            // 1.5, the palette shows 3.0.
                            pVarData = pGraph.labelsHeight() * scaleFactor;
                        }
                    }
                    finally
                    {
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

                // The lock is held for the whole write transaction, which opening the graph for
                // write from the palette requires.
                using (var docLock = doc.LockDocument())
                {
                    using (Transaction trans = doc.Database.TransactionManager.StartTransaction())
                    {
                        try
                        {
                            ZenvaNexGraphMgd pGraph = (trans.GetObject(objID, OpenMode.ForWrite) as ZenvaNexGraphMgd);
                            if (pGraph != null)
                            {
                                double scaleFactor = 1.0;
                                if (pGraph.sweptPathId().IsValid)
                                {
                                    if (!pGraph.sweptPathId().IsErased)
                                    {
                                        // The owner is only read here, while the graph itself is
                                        // already open for write in the same transaction.
                                        ZenvaNexEntityMgd pSweptPath = (trans.GetObject(pGraph.sweptPathId(), OpenMode.ForRead) as ZenvaNexEntityMgd);
                                        if (pSweptPath != null)
                                        {
                                            if (pSweptPath.generatorsCount() > 0)
                                            {
                                                // The factor is computed exactly as in the getter,
                                                // so a value read and written back unchanged returns
                                                // to the same stored height.
                                                scaleFactor = VelvoTix.MiteroUtils.ScaleFactor(pSweptPath.generatorInfo(0).LibraryUnits == ELibraryUnits.eMetric, pSweptPath.generatorInfo(0).DrawingUnits);
                                            }
                                        }
                                    }
                                }

                                // This divides by the factor: with a factor of 2.0, entering 3.0
                                // stores 1.5, the inverse of the getter's example. varData must be
                                // a boxed double, or the cast throws before anything is stored.
                                pGraph.setLabelsHeight((double)varData * (1.0 / scaleFactor));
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
            /// These explicit interface members forward to the public methods, so COM callers get
            /// the same scaled value as .NET callers.
            /// </summary>
            void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData)
            {
                GetCurrentValueData(pUnk, ref varData);
            }

            private IDynamicPropertyNotify2 m_pSink;
    }
}
