/*
 * Exposes a graph entity's label height as an editable double, shown in the units of the swept
 * path the graph is linked to. The getter and setter each resolve the palette's COM object to an
 * ObjectId, open the graph, and derive a scale factor from the first generator of the linked swept
 * path entity. The stored height is multiplied by that factor for display and divided by it on
 * input, so a value written and then read back matches. When the link is invalid or erased, or the
 * path has no generators, the factor stays 1.0 and the stored height is shown unchanged.
 */
using Bricscad.ApplicationServices;
using Teigha.DatabaseServices;
using Brimerix.OPM;
using VelvoTix;
using Teigha.Geometry;
using System;
using System.Runtime.InteropServices;
using Teigha.Runtime;

namespace UiConnector
{
    [ComVisible(true)]
    [Guid("b1086434-ff7c-4391-8166-2ed41a6e560d")]
    [ProgId("OPMZenvaNex.CustomProperty.13")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    public class GraphLabelsHeightProperty : BasicProperty, IDynamicProperty2
    {
        /// <summary>
        /// The HRESULT carried by the COMException that GetCurrentValueName throws.
        /// </summary>
        private const int E_NOTIMPL = unchecked((int)0x80004001);

        private IDynamicPropertyNotify2 m_pSink = null;

        public GraphLabelsHeightProperty() : base()
        {
            GroupProperty = EPropertyGroup.eOpmCategoryNameGraph;
        }

        #region IDynamicProperty2 Members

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

        public void GetCurrentValueName(out string szName)
        {
            // The COM caller receives E_NOTIMPL instead of a value name.
            throw new COMException("Not implemented", E_NOTIMPL);
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // VT_R8 tells the palette the value is a double, which matches the boxed double set in
            // GetCurrentValueData.
            varType = (ushort)tagVARENUM.VT_R8;
        }

        /// <summary>
        /// Falls back to 0.0 when the object cannot be resolved or is not a graph entity.
        /// </summary>
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // Default Value
            pVarData = 0.0;

            // Access the current database
            Document currentDocument = Application.DocumentManager.MdiActiveDocument;

            // Get the ObjectId of the given object
            ObjectId unitDefinitionId = MiteroUtils.ComObjectToNetObjectId(pUnk, currentDocument.Database);
            if (unitDefinitionId.IsNull)
                return;

            using (Transaction trans = currentDocument.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    ZenvaNexGraphMgd graphMgd = trans.GetObject(unitDefinitionId, OpenMode.ForRead) as ZenvaNexGraphMgd;
                    if (graphMgd != null)
                    {
                        double sk = 1.0;
                        // The link is checked with IsValid and IsErased before it is opened, so a
                        // graph whose swept path was deleted still reports a height, scaled by
                        // 1.0.
                        if (graphMgd.sweptPathId().IsValid && !graphMgd.sweptPathId().IsErased)
                        {
                            ZenvaNexEntityMgd pathMgd = trans.GetObject(graphMgd.sweptPathId(), OpenMode.ForRead) as ZenvaNexEntityMgd;
                            if (pathMgd != null && pathMgd.generatorsCount() > 0)
                            {
                                // Only the first generator decides the units. The factor depends
                                // on whether its library units are metric and on its drawing
                                // units.
                                sk = VelvoTix.MiteroUtils.ScaleFactor(pathMgd.generatorInfo(0).LibraryUnits == ELibraryUnits.LU_Metric, pathMgd.generatorInfo(0).DrawingUnits);
                            }
                        }
                        // Example: a stored height of 0.1 with a factor of 25.4 is displayed as
                        // 2.54.
                        pVarData = graphMgd.labelsHeight() * sk;
                    }
                }
                finally
                {
                    //Save changes to the database
                    trans.Commit();
                }
            }
        }

        /// <summary>
        /// The value is unboxed as a double further down. A variant holding any other boxed type
        /// makes that cast throw InvalidCastException inside the transaction.
        /// </summary>
        public void SetCurrentValueData(object pUnk, object varData)
        {
            // Access the current database
            Document currentDocument = Application.DocumentManager.MdiActiveDocument;

            // Get the ObjectId of the given object
            ObjectId objectId = MiteroUtils.ComObjectToNetObjectId(pUnk, currentDocument.Database);
            if (objectId.IsNull)
                return;

            using (currentDocument.LockDocument())
            {
                using (Transaction trans = currentDocument.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        ZenvaNexGraphMgd graphMgd = trans.GetObject(objectId, OpenMode.ForWrite) as ZenvaNexGraphMgd;
                        if (graphMgd != null)
                        {
                            // The factor is derived exactly as in GetCurrentValueData, so the two
                            // conversions remain inverses of each other.
                            double sk = 1.0;
                            if (graphMgd.sweptPathId().IsValid && !graphMgd.sweptPathId().IsErased)
                            {
                                ZenvaNexEntityMgd pathMgd = trans.GetObject(graphMgd.sweptPathId(), OpenMode.ForRead) as ZenvaNexEntityMgd;
                                if (pathMgd != null && pathMgd.generatorsCount() > 0)
                                {
                                    sk = VelvoTix.MiteroUtils.ScaleFactor(pathMgd.generatorInfo(0).LibraryUnits == ELibraryUnits.LU_Metric, pathMgd.generatorInfo(0).DrawingUnits);
                                }
                            }

                            // Dividing by the factor reverses the read path: entering 2.54 with a
                            // factor of 25.4 stores 0.1. No range check is made here, so the
                            // entered value goes to setLabelsHeight as converted.
                            graphMgd.setLabelsHeight((double)varData * (1.0 / sk));
                        }
                    }
                    finally
                    {
                        // Save changes to the database
                        trans.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// The sink is stored here and cleared in Disconnect; nothing in this class reads it.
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
        /// These explicit interface members forward to the public methods above.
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

        #endregion
    }
}
