/*
 * Exposes a swept-path entity's axle-trace colour as an editable palette entry that exchanges ACI
 * colour indices. Each call turns the COM object passed in by the palette into an ObjectId, opens
 * it in a short transaction, and acts only when it is a ZenvaNexEntityMgd. Reading maps
 * the stored RGB colour to the nearest ACI index. Writing maps the chosen index back to RGB before
 * storing it, so an RGB colour with no exact ACI match comes back as a nearby index. The entry is
 * enabled only for swept paths whose analysis type carries the simulation flag.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Brimerix.OPM;
using VelvoTix;
using System;
using System.Runtime.InteropServices;

namespace UiConnector
{
        [ComVisible(true)]
        [ProgId("OPMZenvaNex.CustomProperty.9")]
        [Guid("ea6d0edc-7975-4d49-be2d-f3a6b0301bd2")]
        [ClassInterface(ClassInterfaceType.None)]
        [ComDefaultInterface(typeof(IDynamicProperty2))]
        public class AxlesTracesColorProperty : BasicProperty, IDynamicProperty2
        {
            public AxlesTracesColorProperty()
            {
                this.GroupProperty = EPropertyGroup.eOpmCategoryNameAxleTraces;
            }

            /// <summary>
            /// This must return the same value as the class's Guid attribute. The literal appears
            /// in both places, so a change to one has to be copied to the other.
            /// </summary>
            public void GetGUID(out Guid propGUID)
            {
                propGUID = new Guid("ea6d0edc-7975-4d49-be2d-f3a6b0301bd2");
            }

            public void GetDisplayName(out string szName)
            {
                szName = MiteroUiStrings.Instance().SweptPathPropertyAxlesTracesColor;
            }

            public void IsPropertyEnabled(object pUnk, out int bEnabled)
            {
                // The value stays 0 on both early exits: when the object cannot be resolved and
                // when it is not a swept-path entity.
                bEnabled = 0;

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
                        ZenvaNexEntityMgd pSweptPathEntity = (trans.GetObject(objID, OpenMode.ForRead) as ZenvaNexEntityMgd);
                        if (pSweptPathEntity != null)
                        {
                            // Only the simulation bit is tested and other bits are ignored, so an
                            // analysis type that combines simulation with other flags still yields
                            // 1.
                            bEnabled = (pSweptPathEntity.analysisType() & EAnalysisType.eWheelsAnalysis) == 0 ? 0 : 1;
                        }
                    }
                    finally
                    {
                        // The transaction only reads, yet it is committed on every path out of the
                        // try block, including when the cast produced null.
                        trans.Commit();
                    }
                }
            }

            public void IsPropertyReadOnly(out int bReadonly)
            {
                bReadonly = 0;
            }
            public void GetDescription(out string szName)
            {
                szName = MiteroUiStrings.Instance().SweptPathPropertyAxlesTracesColor;
            }

            public void GetCurrentValueName(out string szName)
            {
                szName = "ACAD_COLOR";
            }

            public void GetCurrentValueType(out UInt16 varType)
            {
                // The palette receives a user-defined type under the value name above, while the
                // data itself always travels as an int ACI index.
                varType = (UInt16)VarEnum.VT_USERDEFINED;
            }

            public void GetCurrentValueData(object pUnk, ref object pVarData)
            {
                // The palette receives 256 when the object cannot be resolved or is not a
                // swept-path entity.
                pVarData = 256;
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
                        ZenvaNexEntityMgd pSweptPathEntity = (trans.GetObject(objID, OpenMode.ForRead) as ZenvaNexEntityMgd);
                        if (pSweptPathEntity != null)
                        {
                            // The colour is fetched once per channel, and the three bytes are
                            // mapped to the closest ACI index.
                            pVarData = (int)Autodesk.AutoCAD.Colors.EntityColor.LookUpAci(pSweptPathEntity.axlesTrailsColor().Red, pSweptPathEntity.axlesTrailsColor().Green,
                                                                                              pSweptPathEntity.axlesTrailsColor().Blue);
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
                // varData must be a boxed int, or this unboxing cast throws before anything is
                // opened.
                int colorIndex = (int)varData;

                Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                ObjectId objID = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
                if (objID.IsNull)
                {
                    return;
                }

                // Writing from the palette needs the document lock, while the read paths above
                // open their transactions without one.
                using (var docLock = doc.LockDocument())
                {
                    using (Transaction trans = doc.Database.TransactionManager.StartTransaction())
                    {
                        try
                        {
                            // The index is truncated to a byte first, so values above 255 wrap:
                            // 256 becomes 0 and 257 becomes 1 before the RGB lookup.
                            int rgb = Autodesk.AutoCAD.Colors.EntityColor.LookUpRgb((byte)colorIndex);
                            // The entity is opened for write only after the colour has been
                            // computed. If it is not a swept-path entity, nothing changes, but the
                            // transaction still commits.
                            ZenvaNexEntityMgd pSweptPathEntity = (trans.GetObject(objID, OpenMode.ForWrite) as ZenvaNexEntityMgd);
                            if (pSweptPathEntity != null && colorIndex <= 255)
                            {
                                pSweptPathEntity.setAxlesTrailsColor(MiteroUtils.ColorFromTrueColor(rgb));
                            }
                        }
                        finally
                        {
                            trans.Commit();
                        }
                    }
                }
            }

            /// <summary>
            /// Stores the notification sink from the palette, and the cast throws if that object
            /// does not implement IDynamicPropertyNotify2.
            /// </summary>
            public void Connect(object pSink)
            {
                m_pSink = (IDynamicPropertyNotify2)pSink;
            }

            public void Disconnect()
            {
                m_pSink = null;
            }

            /// <summary>
            /// These explicit interface members forward to the public methods, so COM callers and
            /// direct .NET callers run the same code.
            /// </summary>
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

            void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData)
            {
                GetCurrentValueData(pUnk, ref varData);
            }

            private IDynamicPropertyNotify2 m_pSink;
    }
}
