/*
 * Exposes two color settings of the custom swept-path entity to AutoCAD's Properties palette
 * through COM. BasicProperty handles categories: each property sets an EPropertyGroup in its
 * constructor, MapPropertyToCategory turns that group into a category id, and GetCategoryName
 * turns the id back into a localized heading. EnvelopeColorProperty and AxleColorProperty share
 * one pattern: convert the palette's COM object to an ObjectId in the active document, open the
 * entity in a transaction, and read or write one RGB color as an AutoCAD color index. Envelope
 * color is enabled only for envelope analysis, and axle color only for axis analysis.
 */
using System;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

using VelvoTix;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Colors;


using Brimerix.OPM;

namespace UiConnector
{
    /// <summary>
    /// Base for palette properties. Derived classes set GroupProperty, and both
    /// ICategorizeProperties methods read it, so a property that never sets a group keeps the enum
    /// default, eOpmCategoryName, and lands in the general category.
    /// </summary>
    public class BasicProperty : ICategorizeProperties
    {
        /// <summary>
        /// Every member except eOpmCategoryName has its own category id in
        /// MiteroStaticWindowsAndVaribles; eOpmCategoryName, and any value with no branch below,
        /// falls through to the general category.
        /// </summary>
        public enum EPropertyGroup
        {
            eOpmCategoryName,
            eOpmCategoryNameVehicle,
            eOpmCategoryNamePath,
            eOpmCategoryNameEnvelope,
            eOpmCategoryNameEnvelopeBuffer,
            eOpmCategoryNameAxleTraces,
            eOpmCategoryNameHatch,
            eOpmCategoryNameGraph,
            eOpmCategoryNameProfile
        };

        public EPropertyGroup GroupProperty { get; set; }


        // ICategorizeProperties METHODS

        public void MapPropertyToCategory(
                                        int DispId,
                                        out int CategoryId)
        {
            // The general id is the default, and a matching branch below overwrites it. DispId is
            // not consulted, so every property of one instance reports the same category; an
            // AxleColorProperty, for example, has group Path and gets OpmCategoryPathId.
            CategoryId = MiteroStaticWindowsAndVaribles.OpmCategoryId;

            if (GroupProperty == EPropertyGroup.eOpmCategoryNameVehicle)
                CategoryId = MiteroStaticWindowsAndVaribles.OpmCategoryVehicleId;
            else if (GroupProperty == EPropertyGroup.eOpmCategoryNamePath)
                CategoryId = MiteroStaticWindowsAndVaribles.OpmCategoryPathId;
            else if (GroupProperty == EPropertyGroup.eOpmCategoryNameEnvelope)
                CategoryId = MiteroStaticWindowsAndVaribles.OpmCategoryEnvelopeId;
            else if (GroupProperty == EPropertyGroup.eOpmCategoryNameEnvelopeBuffer)
                CategoryId = MiteroStaticWindowsAndVaribles.OpmCategoryEnvelopeBufferId;
            else if (GroupProperty == EPropertyGroup.eOpmCategoryNameAxleTraces)
                CategoryId = MiteroStaticWindowsAndVaribles.OpmCategoryAxleTracesId;
            else if (GroupProperty == EPropertyGroup.eOpmCategoryNameHatch)
                CategoryId = MiteroStaticWindowsAndVaribles.OpmCategoryHatchId;
            else if (GroupProperty == EPropertyGroup.eOpmCategoryNameGraph)
                CategoryId = MiteroStaticWindowsAndVaribles.OpmCategoryGraphId;
            else if (GroupProperty == EPropertyGroup.eOpmCategoryNameProfile)
                CategoryId = MiteroStaticWindowsAndVaribles.OpmCategoryProfileId;
        }

        public void GetCategoryName(
                                        int CategoryId,
                                        UInt32 lcid,
                                        out string name)
        {
            // This is the reverse of MapPropertyToCategory: each known id gives a localized
            // heading from MiteroUiStrings, and an id matching none leaves the name empty. lcid is
            // not used, so the language comes from MiteroUiStrings alone.
            name = string.Empty;

            if (CategoryId == MiteroStaticWindowsAndVaribles.OpmCategoryId)
                name = MiteroUiStrings.Instance().OpmCategoryName;
            else if (CategoryId == MiteroStaticWindowsAndVaribles.OpmCategoryVehicleId)
                name = MiteroUiStrings.Instance().OpmCategoryNameVehicle;
            else if (CategoryId == MiteroStaticWindowsAndVaribles.OpmCategoryPathId)
                name = MiteroUiStrings.Instance().OpmCategoryNamePath;
            else if (CategoryId == MiteroStaticWindowsAndVaribles.OpmCategoryEnvelopeId)
                name = MiteroUiStrings.Instance().OpmCategoryNameEnvelope;
            else if (CategoryId == MiteroStaticWindowsAndVaribles.OpmCategoryEnvelopeBufferId)
                name = MiteroUiStrings.Instance().OpmCategoryNameEnvelopeBuffer;
            else if (CategoryId == MiteroStaticWindowsAndVaribles.OpmCategoryAxleTracesId)
                name = MiteroUiStrings.Instance().OpmCategoryNameAxleTraces;
            else if (CategoryId == MiteroStaticWindowsAndVaribles.OpmCategoryHatchId)
                name = MiteroUiStrings.Instance().OpmCategoryNameHatch;
            else if (CategoryId == MiteroStaticWindowsAndVaribles.OpmCategoryGraphId)
                name = MiteroUiStrings.Instance().OpmCategoryNameGraph;
            else if (CategoryId == MiteroStaticWindowsAndVaribles.OpmCategoryProfileId)
                name = MiteroUiStrings.Instance().OpmCategoryNameProfile;
        }
    }


    /// <summary>
    /// The same GUID is returned by GetGUID, so change both together.
    /// </summary>
    [Guid("4560f58f-3d16-4b05-8c19-36795c075c34")]
    [ProgId("OPMZenvaNex.CustomProperty.1")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]
    public class EnvelopeColorProperty : BasicProperty, IDynamicProperty2
    {
        private IDynamicPropertyNotify2? m_pSink;


        public EnvelopeColorProperty()
        {
            // This puts the property under the envelope heading through MapPropertyToCategory.
            GroupProperty = EPropertyGroup.eOpmCategoryNameEnvelope;

        }

        // IDynamicProperty2 METHODS

        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("4560f58f-3d16-4b05-8c19-36795c075c34");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyEnvelopeColor;
        }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            bEnabled = 0;

            // This works against the active document: pUnk is the palette's COM wrapper of the
            // selected object, and it is turned into an ObjectId in that database. A null id
            // leaves the property disabled.
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            ObjectId pEntityId = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
            if (pEntityId.IsNull)
                return;

            using (Transaction transaction = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    ZenvaNexEntityMgd? pKsp = transaction.GetObject(pEntityId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                    if (pKsp != null)
                    {
                        // analysisType is a bit set. The property is enabled when the envelope bit
                        // is present, whatever other bits are set; a value holding both the
                        // envelope and axis bits enables this property and the axle color property
                        // together.
                        bEnabled = ((pKsp.analysisType() & EAnalysisType.eEnvelopeAnalysis) != 0) ? 1 : 0;
                    }
                }
                finally
                {
                    // Commit runs in finally, so the transaction is ended even if GetObject
                    // throws; the exception still propagates afterwards.
                    transaction.Commit();
                }
            }
        }

        public void IsPropertyReadOnly(out int bReadonly)
        {
            // Once enabled, the color is always editable.
            bReadonly = 0;
        }

        public void GetDescription(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyEnvelopeColor;
        }

        public void GetCurrentValueName(out string szName)
        {
            // The palette receives the value as a user-defined type named ACAD_COLOR, while
            // GetCurrentValueData and SetCurrentValueData exchange it as a boxed int color index.
            szName = "ACAD_COLOR";
        }

        public void GetCurrentValueType(out UInt16 varType)
        {
            varType = (UInt16)VarEnum.VT_USERDEFINED;
        }

        public void GetCurrentValueData(object pUnk,
                                ref object pVarData)
        {
            // The palette sees 256 when the id is null or the object is not this entity type;
            // otherwise the value is replaced below.
            pVarData = 256;

            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            ObjectId pEntityId = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
            if (pEntityId.IsNull)
                return;

            using (Transaction transaction = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    ZenvaNexEntityMgd? pKsp = transaction.GetObject(pEntityId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                    if (pKsp != null)
                    {
                        // The entity stores RGB, so the three channels are converted to an AutoCAD
                        // color index with LookUpAci before being handed to the palette.
                        pVarData = (int)EntityColor.LookUpAci(pKsp.envelopeColor().Red, pKsp.envelopeColor().Green, pKsp.envelopeColor().Blue);
                    }

                }
                finally
                {
                    transaction.Commit();
                }
            }
        }

        public void SetCurrentValueData(object pUnk,
                                object varData)
        {
            // varData must hold a boxed int, and the cast throws for any other type before the
            // document is touched.
            int iColorIndex = (int)varData;
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            ObjectId pEntityId = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
            if (pEntityId.IsNull)
                return;

            // The palette writes outside a running command, so the document is locked before the
            // entity is opened for write.
            using (doc.LockDocument())
            {
                using (Transaction transaction = doc.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // The index is converted to RGB before the range check. The byte cast
                        // keeps only the low 8 bits, so 300 becomes 44, but the check below then
                        // rejects 300, and the entity changes only for indices up to 255.
                        int lookUpRGB = EntityColor.LookUpRgb((byte)iColorIndex);

                        ZenvaNexEntityMgd? pKsp = transaction.GetObject(pEntityId, OpenMode.ForWrite) as ZenvaNexEntityMgd;
                        if (pKsp != null && iColorIndex <= 255)
                        {
                            // The entity keeps the RGB true color built from the looked-up value,
                            // not the index itself.
                            pKsp.setEnvelopeColor(MiteroUtils.ColorFromTrueColor(lookUpRGB));
                        }


                    }
                    finally
                    {

                        transaction.Commit();
                    }
                }
            }
        }

        public void Connect(object pSink)
        {
            // Keeps the palette's notification sink until Disconnect clears it. The cast throws if
            // the object does not implement IDynamicPropertyNotify2.
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        public void Disconnect()
        {
            m_pSink = null;
        }



    }





    /// <summary>
    /// Follows the same pattern as EnvelopeColorProperty but edits the route color. Its GUID is
    /// repeated in GetGUID.
    /// </summary>
    [Guid("d0bb394f-1d6e-4fce-a98c-4fb604867dda")]
    [ProgId("OPMZenvaNex.CustomProperty.2")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]
    public class AxleColorProperty : BasicProperty, IDynamicProperty2
    {
        private IDynamicPropertyNotify2 m_pSink;

        public AxleColorProperty()
        {
            // Listed under the path heading, unlike the envelope color.
            GroupProperty = EPropertyGroup.eOpmCategoryNamePath;

        }

        // IDynamicProperty2 METHODS

        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("d0bb394f-1d6e-4fce-a98c-4fb604867dda");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyPathColor;
        }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            bEnabled = 0;

            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            ObjectId pEntityId = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
            if (pEntityId.IsNull)
                return;

            using (Transaction transaction = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    ZenvaNexEntityMgd? pKsp = transaction.GetObject(pEntityId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                    if (pKsp != null)
                    {
                        // Enabled only when the axis analysis bit is set in analysisType.
                        bEnabled = ((pKsp.analysisType() & EAnalysisType.eAxisAnalysis) != 0) ? 1 : 0;
                    }
                }
                finally
                {
                    transaction.Commit();
                }
            }
        }

        public void IsPropertyReadOnly(out int bReadonly)
        {
            bReadonly = 0;
        }

        public void GetDescription(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyPathColor;
        }

        public void GetCurrentValueName(out string szName)
        {
            szName = "ACAD_COLOR";
        }

        public void GetCurrentValueType(out UInt16 varType)
        {
            varType = (UInt16)VarEnum.VT_USERDEFINED;
        }

        public void GetCurrentValueData(object pUnk,
                                ref object pVarData)
        {
            pVarData = 256;

            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            ObjectId pEntityId = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
            if (pEntityId.IsNull)
                return;

            using (Transaction transaction = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    ZenvaNexEntityMgd? pKsp = transaction.GetObject(pEntityId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                    if (pKsp != null)
                    {
                        // Reads routeColor instead of the envelope color; the 256 default applies
                        // in the same cases.
                        pVarData = (int)EntityColor.LookUpAci(pKsp.routeColor().Red, pKsp.routeColor().Green, pKsp.routeColor().Blue);
                    }

                }
                finally
                {
                    transaction.Commit();
                }
            }
        }

        public void SetCurrentValueData(object pUnk,
                                object varData)
        {
            int iColorIndex = (int)varData;
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            ObjectId pEntityId = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
            if (pEntityId.IsNull)
                return;

            using (doc.LockDocument())
            {
                using (Transaction transaction = doc.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        int lookUpRGB = EntityColor.LookUpRgb((byte)iColorIndex);

                        ZenvaNexEntityMgd? pKsp = transaction.GetObject(pEntityId, OpenMode.ForWrite) as ZenvaNexEntityMgd;
                        // Uses the same range check as the envelope property but writes the route
                        // color.
                        if (pKsp != null && iColorIndex <= 255)
                        {
                            pKsp.setRouteColor(MiteroUtils.ColorFromTrueColor(lookUpRGB));
                        }
                    }
                    finally
                    {

                        transaction.Commit();
                    }
                }
            }
        }

        public void Connect(object pSink)
        {
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        public void Disconnect()
        {
            m_pSink = null;
        }


    }


}
