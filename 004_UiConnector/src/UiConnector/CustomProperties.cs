/*
 * Exposes extra settings of ZenvaNexEntityMgd entities to the host's property palette through five
 * COM-visible classes: two linetype pickers and three on/off extract switches. Each call receives
 * a palette COM object, converts it to an ObjectId in the active document, opens the entity in a
 * short transaction, and reads or writes one setting. Whether a property is enabled depends on
 * bits in the entity's analysisType. The extract switches change single bits of extractType and
 * keep the other bits. The linetype pickers cache the drawing's linetype names in
 * GetNumPropertyValues, and the later index lookups read that cache, so the count call has to come
 * first. Writes lock the document; reads do not.
 */
using System.Runtime.InteropServices;

using Brimerix.OPM;

using Bricscad.ApplicationServices;
using Teigha.Runtime;
using Teigha.DatabaseServices;

using Application = Bricscad.ApplicationServices.Application;
using System.Collections.Generic;

namespace UiConnector
{
   /// <summary>
   /// Linetype picker for the entity's route linetype, enabled only when analysisType has ePath.
   /// The Guid in this attribute is the same string GetGUID returns, so the two must change
   /// together.
   /// </summary>
   [Guid("62b229fc-ceaf-4fec-915c-c035f71e871d")]
   [ProgId("OPMZenvaNex.CustomProperty.34")]
   [ClassInterface(ClassInterfaceType.None)]
   [ComDefaultInterface(typeof(IDynamicProperty2))]
   [ComVisible(true)]
   public class PathLTypeProperty : BasicProperty,
                                    IDynamicEnumProperty,
                                    IDynamicProperty2
   {
      /// <summary>
      /// Notification sink handed over by the palette; set by Connect and cleared by Disconnect.
      /// </summary>
      IDynamicPropertyNotify2 m_pSink = null;
      /// <summary>
      /// Linetype names from the last GetNumPropertyValues call. GetPropValueName and
      /// GetPropValueData index into this same list, so entry i of the value list is entry i here.
      /// </summary>
      List<string> m_linetypes = new List<string>();

      public PathLTypeProperty()
      {
         // Puts the property in the path category, the same category used by
         // MiteroEntityExtractPathProperty.
         GroupProperty = EPropertyGroup.eOpmCategoryNamePath;
      }

      public void GetGUID(out System.Guid propGUID)
      {
         propGUID = new System.Guid("62b229fc-ceaf-4fec-915c-c035f71e871d");
      }

      public void GetDisplayName(out string szName)
      {
         szName = MiteroUiStrings.Instance().SweptPathPropertyPathLType;
      }

      /// <summary>
      /// Reports 1 only for a ZenvaNexEntityMgd whose analysisType has the ePath bit. bEnabled is
      /// set to 0 first, so a null id, an object of another type, or a missing bit all leave it
      /// disabled. Example: analysisType = ePath | eEnvelope ANDed with ePath is nonzero, so the
      /// result is 1.
      /// </summary>
      public void IsPropertyEnabled(object pUnk, out int bEnabled)
      {
         bEnabled = 0;

         Document doc = Application.DocumentManager.MdiActiveDocument;
         ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
         // A null id ends the call here with the default of 0 already in place.
         if (id.IsNull) { return; }

         // Reading needs no document lock; the transaction only exists to open the entity.
         using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
         {
            try
            {
               // The as-cast gives null for objects of any other type, and the property then stays
               // disabled.
               VelvoTix.ZenvaNexEntityMgd ent = tr.GetObject(id, OpenMode.ForRead) as VelvoTix.ZenvaNexEntityMgd;
               if (ent != null)
               {
                  bEnabled = (ent.analysisType() & VelvoTix.EAnalysisType.ePath) == 0 ? 0 : 1;
               }
            }
            finally
            {
               // Commit sits in finally so it runs on every exit from the try, early returns
               // included; nothing was modified, so it only ends the transaction.
               tr.Commit();
            }
         }
      }

      /// <summary>
      /// Always writable; whether the user can edit the value is decided by IsPropertyEnabled
      /// instead.
      /// </summary>
      public void IsPropertyReadOnly(out int bReadonly)
      {
         bReadonly = 0;
      }

      public void GetDescription(out string szName)
      {
         // The description reuses the display-name string.
         szName = MiteroUiStrings.Instance().SweptPathPropertyPathLType;
      }

      public void GetCurrentValueName(out string szName)
      {
         throw new COMException("Not implemented", unchecked((int)0x80004001));
      }

      public void GetCurrentValueType(out ushort varType)
      {
         // Values are exchanged as strings, which matches the linetype names returned by
         // GetCurrentValueData and GetPropValueData.
         varType = (ushort)System.Runtime.InteropServices.VarEnum.VT_BSTR;
      }

      /// <summary>
      /// Starts from "Continuous" and overwrites it only when the entity opens, its route linetype
      /// id is valid, and that id opens as a LinetypeTableRecord. In every other case the caller
      /// sees "Continuous".
      /// </summary>
      public void GetCurrentValueData(object pUnk, ref object pVarData)
      {
         pVarData = "Continuous";

         Document doc = Application.DocumentManager.MdiActiveDocument;
         ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
         if (id.IsNull) { return; }

         using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
         {
            try
            {
               VelvoTix.ZenvaNexEntityMgd ent = tr.GetObject(id, OpenMode.ForRead) as VelvoTix.ZenvaNexEntityMgd;
               if (ent != null)
               {
                  // The IsValid check keeps GetObject from being called with an invalid id;
                  // routeLinetype is read a second time for the actual open.
                  if (ent.routeLinetype().IsValid)
                  {
                     LinetypeTableRecord ltr = tr.GetObject(ent.routeLinetype(), OpenMode.ForRead) as LinetypeTableRecord;
                     if (ltr is not null) { pVarData = ltr.Name; }
                  }
               }
            }
            finally
            {
               tr.Commit();
            }
         }
      }

      /// <summary>
      /// Takes the chosen linetype name, looks it up in the drawing's linetype table, and stores
      /// the record's id on the entity. A name that is not in the table leaves the entity
      /// unchanged.
      /// </summary>
      public void SetCurrentValueData(object pUnk, object varData)
      {
         Document doc = Application.DocumentManager.MdiActiveDocument;
         ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
         if (id.IsNull) { return; }

         // Changing the database from the palette needs the document lock. The lock is taken
         // before the transaction starts and released after it ends, which is why the using blocks
         // nest in this order.
         using (DocumentLock docLock = doc.LockDocument())
         {
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
               try
               {
                  // Opened ForWrite so setRouteLinetype can change it inside this transaction.
                  VelvoTix.ZenvaNexEntityMgd ent = tr.GetObject(id, OpenMode.ForWrite) as VelvoTix.ZenvaNexEntityMgd;
                  if (ent != null)
                  {
                     LinetypeTable lt = tr.GetObject(doc.Database.LinetypeTableId, OpenMode.ForRead) as LinetypeTable;
                     // This return still runs the finally below, so the transaction is committed
                     // with no change made.
                     if (lt == null || !lt.Has(((string)varData))) { return; }
                     // The indexer lookup follows the Has check, which has confirmed that the name
                     // exists in the table.
                     ObjectId ltrId = lt[((string)varData)];
                     ent.setRouteLinetype(ltrId);
                  }
               }
               finally
               {
                  tr.Commit();
               }
            }
         }
      }
      public void Connect(object pSink)
      {
         // The cast requires the sink to implement IDynamicPropertyNotify2; an object of another
         // type throws InvalidCastException.
         m_pSink = (IDynamicPropertyNotify2)pSink;
      }

      public void Disconnect()
      {
         // Drops the cached names along with the sink, so a later listing has to call
         // GetNumPropertyValues again to refill them.
         m_linetypes.Clear();
         m_pSink = null;
      }

      /// <summary>
      /// Rebuilds the name cache from the active document on every call and reports its size.
      /// Because m_linetypes is passed as an out argument, MiteroUtils.Linetypes writes straight
      /// into the field. The Clear before it leaves the field empty if that call fails before
      /// assigning.
      /// </summary>
      public void GetNumPropertyValues(out System.Int64 numValues)
      {
         Document doc = Application.DocumentManager.MdiActiveDocument;
         m_linetypes.Clear();

         using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
         {
            try
            {
               MiteroUtils.Linetypes(tr, doc.Database, out m_linetypes);
            }
            finally
            {
               tr.Commit();
            }
         }

         numValues = m_linetypes.Count;
      }

      /// <summary>
      /// Returns the cached name at index, or an empty string when index is at or past the count.
      /// Example: with three cached names, index 2 gives the third name and index 3 gives "".
      /// </summary>
      public void GetPropValueName(System.Int64 index, out string valueName)
      {
         valueName = string.Empty;
         if (index >= m_linetypes.Count) { return; }

         valueName = m_linetypes[(int)index];
      }

      /// <summary>
      /// Same lookup as GetPropValueName, boxed as the value data, so the name and the data for an
      /// entry are the same string.
      /// </summary>
      public void GetPropValueData(System.Int64 index, ref object varData)
      {
         varData = string.Empty;
         if (index >= m_linetypes.Count) { return; }

         varData = m_linetypes[(int)index];
      }

      /// <summary>
      /// The explicit interface members forward to the public methods, so calls through
      /// IDynamicEnumProperty or IDynamicProperty2 run the same code as direct calls.
      /// </summary>
      void IDynamicEnumProperty.GetPropValueData(long index, ref object varData)
      {
         GetPropValueData(index, ref varData);
      }

      void IDynamicEnumProperty.GetPropValueName(long index, out string valueName)
      {
         GetPropValueName(index, out valueName);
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

      void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData)
      {
         GetCurrentValueData(pUnk, ref varData);
      }
   }



   /// <summary>
   /// Linetype picker for the envelope-buffer linetype; it follows the same pattern as
   /// PathLTypeProperty, with its own Guid that GetGUID must repeat.
   /// </summary>
   [Guid("e8106e84-2431-4ec4-ac9a-4d0506156b1c")]
   [ProgId("OPMZenvaNex.CustomProperty.35")]
   [ClassInterface(ClassInterfaceType.None)]
   [ComDefaultInterface(typeof(IDynamicProperty2))]
   [ComVisible(true)]
   public class EnvelopeSafetyBufferLTypeLTypeProperty : BasicProperty,
                                                         IDynamicEnumProperty,
                                                         IDynamicProperty2
   {
      /// <summary>
      /// Palette sink, kept between Connect and Disconnect.
      /// </summary>
      IDynamicPropertyNotify2 m_pSink = null;

      /// <summary>
      /// Name cache for this picker only; each property object fills and keeps its own list.
      /// </summary>
      List<string> m_linetypes = new List<string>();

      public EnvelopeSafetyBufferLTypeLTypeProperty()
      {
         // Grouped under the envelope-buffer category, together with
         // MiteroEntityExtractEnvelopeBufferProperty.
         GroupProperty = EPropertyGroup.eOpmCategoryNameEnvelopeBuffer;
      }

      public void GetGUID(out System.Guid propGUID)
      {
         propGUID = new System.Guid("e8106e84-2431-4ec4-ac9a-4d0506156b1c");
      }

      public void GetDisplayName(out string szName)
      {
         szName = MiteroUiStrings.Instance().SweptPathPropertyEnvelopeSafetyBufferLType;
      }

      /// <summary>
      /// Enabled when analysisType has eEnvelopeBuffer. Unlike the buffer extract switch, this
      /// check does not also require eEnvelope. Example: analysisType = eEnvelopeBuffer alone gives
      /// 1.
      /// </summary>
      public void IsPropertyEnabled(object pUnk, out int bEnabled)
      {
         bEnabled = 0;

         Document doc = Application.DocumentManager.MdiActiveDocument;
         ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
         if (id.IsNull) { return; }

         using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
         {
            try
            {
               VelvoTix.ZenvaNexEntityMgd ent = tr.GetObject(id, OpenMode.ForRead) as VelvoTix.ZenvaNexEntityMgd;
               if (ent != null)
               {
                  bEnabled = (ent.analysisType() & VelvoTix.EAnalysisType.eEnvelopeBuffer) == 0 ? 0 : 1;
               }
            }
            finally
            {
               // Commits on every path out of the read, as in the other properties.
               tr.Commit();
            }
         }
      }

      public void IsPropertyReadOnly(out int bReadonly)
      {
         bReadonly = 0;
      }

      public void GetDescription(out string szName)
      {
         szName = MiteroUiStrings.Instance().SweptPathPropertyEnvelopeSafetyBufferLType;
      }

      public void GetCurrentValueName(out string szName)
      {
         throw new COMException("Not implemented", unchecked((int)0x80004001));
      }

      public void GetCurrentValueType(out ushort varType)
      {
         // The value is a linetype name, so the type is VT_BSTR.
         varType = (ushort)System.Runtime.InteropServices.VarEnum.VT_BSTR;
      }

      /// <summary>
      /// Reads envelopeBufferLinetype instead of routeLinetype, with the same "Continuous" fallback
      /// when the entity, the id or the record is missing.
      /// </summary>
      public void GetCurrentValueData(object pUnk, ref object pVarData)
      {
         pVarData = "Continuous";

         Document doc = Application.DocumentManager.MdiActiveDocument;
         ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
         if (id.IsNull) { return; }

         using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
         {
            try
            {
               VelvoTix.ZenvaNexEntityMgd ent = tr.GetObject(id, OpenMode.ForRead) as VelvoTix.ZenvaNexEntityMgd;
               if (ent != null)
               {
                  if (ent.envelopeBufferLinetype().IsValid)
                  {
                     LinetypeTableRecord ltr = tr.GetObject(ent.envelopeBufferLinetype(), OpenMode.ForRead) as LinetypeTableRecord;
                     if (ltr is not null) { pVarData = ltr.Name; }
                  }
               }
            }
            finally
            {
               tr.Commit();
            }
         }

      }

      /// <summary>
      /// Resolves the name through MiteroUtils.LinetypeNameToId instead of the table indexer. An id
      /// that fails IsValid is treated as an unknown name: the return inside try still commits
      /// through finally, and the entity keeps its current linetype.
      /// </summary>
      public void SetCurrentValueData(object pUnk, object varData)
      {
         Document doc = Application.DocumentManager.MdiActiveDocument;
         ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
         if (id.IsNull) { return; }

         // Document lock first, then the transaction, as in PathLTypeProperty.SetCurrentValueData.
         using (DocumentLock docLock = doc.LockDocument())
         {
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
               try
               {
                  VelvoTix.ZenvaNexEntityMgd ent = tr.GetObject(id, OpenMode.ForWrite) as VelvoTix.ZenvaNexEntityMgd;
                  if (ent != null)
                  {
                     ObjectId ltrId = MiteroUtils.LinetypeNameToId(tr, doc.Database, ((string)varData));
                     if (!ltrId.IsValid) { return; }
                     ent.setEnvelopeBufferLinetype(ltrId);
                  }
               }
               finally
               {
                  tr.Commit();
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
         // Clearing here means the index lookups return empty strings until the next
         // GetNumPropertyValues call.
         m_linetypes.Clear();
         m_pSink = null;
      }

      /// <summary>
      /// Refills this object's cache from the active document and reports its count; the index
      /// methods below depend on this call coming first.
      /// </summary>
      public void GetNumPropertyValues(out System.Int64 numValues)
      {
         Document doc = Application.DocumentManager.MdiActiveDocument;
         m_linetypes.Clear();

         using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
         {
            try
            {
               MiteroUtils.Linetypes(tr, doc.Database, out m_linetypes);
            }
            finally
            {
               tr.Commit();
            }
         }

         numValues = m_linetypes.Count;
      }

      /// <summary>
      /// An index at or past the cached count gives an empty name instead of an element.
      /// </summary>
      public void GetPropValueName(System.Int64 index, out string valueName)
      {
         valueName = string.Empty;
         if (index >= m_linetypes.Count) { return; }

         valueName = m_linetypes[(int)index];
      }

      /// <summary>
      /// Returns the same string as GetPropValueName for the same index.
      /// </summary>
      public void GetPropValueData(System.Int64 index, ref object varData)
      {
         varData = string.Empty;
         if (index >= m_linetypes.Count) { return; }

         varData = m_linetypes[(int)index];
      }

      /// <summary>
      /// These forward interface calls to the public methods above.
      /// </summary>
      void IDynamicEnumProperty.GetPropValueData(long index, ref object varData)
      {
         GetPropValueData(index, ref varData);
      }

      void IDynamicEnumProperty.GetPropValueName(long index, out string valueName)
      {
         GetPropValueName(index, out valueName);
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

      void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData)
      {
         GetCurrentValueData(pUnk, ref varData);
      }
   }



   /// <summary>
   /// On/off switch for the eEnvelope bit of the entity's extractType. It offers no value list, so
   /// it implements IDynamicProperty2 only.
   /// </summary>
   [Guid("efde9222-37f8-47b7-8f9d-5d66e93719ae")]
   [ProgId("OPMZenvaNex.CustomProperty.36")]
   [ClassInterface(ClassInterfaceType.None)]
   [ComDefaultInterface(typeof(IDynamicProperty2))]
   [ComVisible(true)]
   public class MiteroEntityExtractEnvelopeProperty : BasicProperty,
                                                    IDynamicProperty2
   {
      /// <summary>
      /// Sink from Connect; this class keeps no other state.
      /// </summary>
      IDynamicPropertyNotify2 m_pSink = null;

      public MiteroEntityExtractEnvelopeProperty()
      {
         // Placed in the envelope category.
         GroupProperty = EPropertyGroup.eOpmCategoryNameEnvelope;
      }

      public void GetGUID(out System.Guid propGUID)
      {
         propGUID = new System.Guid("efde9222-37f8-47b7-8f9d-5d66e93719ae");
      }

      public void GetDisplayName(out string szName)
      {
         szName = MiteroUiStrings.Instance().SweptPathPropertyEnvelopeExtract;
      }

      /// <summary>
      /// Enabled only when analysisType has eEnvelope. The value it controls lives in a separate
      /// flag set, extractType.
      /// </summary>
      public void IsPropertyEnabled(object pUnk, out int bEnabled)
      {
         bEnabled = 0;

         Document doc = Application.DocumentManager.MdiActiveDocument;
         ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
         if (id.IsNull) { return; }

         using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
         {
            try
            {
               VelvoTix.ZenvaNexEntityMgd ent = tr.GetObject(id, OpenMode.ForRead) as VelvoTix.ZenvaNexEntityMgd;
               if (ent != null)
               {
                  bEnabled = (ent.analysisType() & VelvoTix.EAnalysisType.eEnvelope) == 0 ? 0 : 1;
               }
            }
            finally
            {
               tr.Commit();
            }
         }
      }

      public void IsPropertyReadOnly(out int bReadonly)
      {
         bReadonly = 0;
      }

      public void GetDescription(out string szName)
      {
         szName = MiteroUiStrings.Instance().SweptPathPropertyEnvelopeExtract;
      }

      public void GetCurrentValueName(out string szName)
      {
         // Has the same body as the other properties' GetCurrentValueName.
         throw new COMException("Not implemented", unchecked((int)0x80004001));
      }

      public void GetCurrentValueType(out ushort varType)
      {
         // VT_BOOL matches the boxed bool that GetCurrentValueData returns.
         varType = (ushort)System.Runtime.InteropServices.VarEnum.VT_BOOL;
      }

      /// <summary>
      /// Reports false unless the entity opens and its extractType has the eEnvelope bit. Example:
      /// extractType = ePath | eEnvelope gives true, and extractType = ePath gives false.
      /// </summary>
      public void GetCurrentValueData(object pUnk, ref object pVarData)
      {
         pVarData = false;

         Document doc = Application.DocumentManager.MdiActiveDocument;
         ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
         if (id.IsNull) { return; }

         using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
         {
            try
            {
               VelvoTix.ZenvaNexEntityMgd ent = tr.GetObject(id, OpenMode.ForRead) as VelvoTix.ZenvaNexEntityMgd;
               if (ent != null)
               {
                  pVarData = (ent.extractType() & VelvoTix.EAnalysisType.eEnvelope) != 0;
               }
            }
            finally
            {
               tr.Commit();
            }
         }
      }

      /// <summary>
      /// A read-modify-write of extractType that changes only the eEnvelope bit and carries every
      /// other bit over.
      /// </summary>
      public void SetCurrentValueData(object pUnk, object varData)
      {
         Document doc = Application.DocumentManager.MdiActiveDocument;
         ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
         if (id.IsNull) { return; }

         using (DocumentLock docLock = doc.LockDocument())
         {
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
               try
               {
                  VelvoTix.ZenvaNexEntityMgd ent = tr.GetObject(id, OpenMode.ForWrite) as VelvoTix.ZenvaNexEntityMgd;
                  if (ent != null)
                  {
                     // The enum goes through int for the bitwise steps and is cast back before
                     // setExtractType stores it. Example: ePath | eEnvelope with varData false
                     // gives ePath; ePath with varData true gives ePath | eEnvelope.
                     int value = (int)ent.extractType();
                     // varData is unboxed as bool, so the palette has to pass a boolean value.
                     if ((bool)varData) { value |= (int)VelvoTix.EAnalysisType.eEnvelope; }
                     else { value &= ~(int)VelvoTix.EAnalysisType.eEnvelope; }
                     ent.setExtractType((VelvoTix.EAnalysisType)value);
                  }
               }
               finally
               {
                  // Committing stores the new flags on the entity opened ForWrite above.
                  tr.Commit();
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
         // Only the sink is cleared, because this class caches no values.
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

      void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData)
      {
         GetCurrentValueData(pUnk, ref varData);
      }
   }



   /// <summary>
   /// On/off switch for the eEnvelopeBuffer bit of extractType. It shares its category with
   /// EnvelopeSafetyBufferLTypeLTypeProperty but uses a stricter enabled test.
   /// </summary>
   [Guid("d75ab3ad-bf4a-42a0-a5dc-327cc8f66392")]
   [ProgId("OPMZenvaNex.CustomProperty.37")]
   [ClassInterface(ClassInterfaceType.None)]
   [ComDefaultInterface(typeof(IDynamicProperty2))]
   [ComVisible(true)]
   public class MiteroEntityExtractEnvelopeBufferProperty : BasicProperty,
                                                          IDynamicProperty2
   {
      /// <summary>
      /// Sink from Connect; no other state.
      /// </summary>
      IDynamicPropertyNotify2 m_pSink = null;

      public MiteroEntityExtractEnvelopeBufferProperty()
      {
         GroupProperty = EPropertyGroup.eOpmCategoryNameEnvelopeBuffer;
      }

      public void GetGUID(out System.Guid propGUID)
      {
         propGUID = new System.Guid("d75ab3ad-bf4a-42a0-a5dc-327cc8f66392");
      }

      public void GetDisplayName(out string szName)
      {
         szName = MiteroUiStrings.Instance().SweptPathPropertyBufferExtract;
      }

      /// <summary>
      /// Enabled only when analysisType has both eEnvelopeBuffer and eEnvelope. Example:
      /// eEnvelopeBuffer alone gives 0, while eEnvelope | eEnvelopeBuffer gives 1.
      /// </summary>
      public void IsPropertyEnabled(object pUnk, out int bEnabled)
      {
         bEnabled = 0;

         Document doc = Application.DocumentManager.MdiActiveDocument;
         ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
         if (id.IsNull) { return; }

         using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
         {
            try
            {
               VelvoTix.ZenvaNexEntityMgd ent = tr.GetObject(id, OpenMode.ForRead) as VelvoTix.ZenvaNexEntityMgd;
               if (ent != null)
               {
                  // analysisType is read twice, once for each bit test.
                  bEnabled = ((ent.analysisType() & VelvoTix.EAnalysisType.eEnvelopeBuffer) != 0
                                          && ((ent.analysisType() & VelvoTix.EAnalysisType.eEnvelope) != 0)) ? 1 : 0;
               }
            }
            finally
            {
               tr.Commit();
            }
         }
      }

      public void IsPropertyReadOnly(out int bReadonly)
      {
         bReadonly = 0;
      }

      public void GetDescription(out string szName)
      {
         szName = MiteroUiStrings.Instance().SweptPathPropertyBufferExtract;
      }

      public void GetCurrentValueName(out string szName)
      {
         throw new COMException("Not implemented", unchecked((int)0x80004001));
      }

      public void GetCurrentValueType(out ushort varType)
      {
         // Reported as VT_BOOL, like the other extract switches.
         varType = (ushort)System.Runtime.InteropServices.VarEnum.VT_BOOL;
      }

      /// <summary>
      /// Reports false unless extractType has eEnvelopeBuffer. The eEnvelope bit of extractType is
      /// not looked at here, even though the enabled test needs eEnvelope in analysisType.
      /// </summary>
      public void GetCurrentValueData(object pUnk, ref object pVarData)
      {
         pVarData = false;

         Document doc = Application.DocumentManager.MdiActiveDocument;
         ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
         if (id.IsNull) { return; }

         using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
         {
            try
            {
               VelvoTix.ZenvaNexEntityMgd ent = tr.GetObject(id, OpenMode.ForRead) as VelvoTix.ZenvaNexEntityMgd;
               if (ent != null)
               {
                  pVarData = (ent.extractType() & VelvoTix.EAnalysisType.eEnvelopeBuffer) != 0;
               }
            }
            finally
            {
               tr.Commit();
            }
         }
      }

      /// <summary>
      /// Sets or clears only eEnvelopeBuffer in extractType, with the same read-modify-write as the
      /// envelope switch.
      /// </summary>
      public void SetCurrentValueData(object pUnk, object varData)
      {
         Document doc = Application.DocumentManager.MdiActiveDocument;
         ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
         if (id.IsNull) { return; }

         using (DocumentLock docLock = doc.LockDocument())
         {
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
               try
               {
                  VelvoTix.ZenvaNexEntityMgd ent = tr.GetObject(id, OpenMode.ForWrite) as VelvoTix.ZenvaNexEntityMgd;
                  if (ent != null)
                  {
                     // Example: extractType = eEnvelope | eEnvelopeBuffer with varData false
                     // leaves eEnvelope; setting it on again restores eEnvelope | eEnvelopeBuffer.
                     int value = (int)ent.extractType();
                     if ((bool)varData) { value |= (int)VelvoTix.EAnalysisType.eEnvelopeBuffer; }
                     else { value &= ~(int)VelvoTix.EAnalysisType.eEnvelopeBuffer; }
                     ent.setExtractType((VelvoTix.EAnalysisType)value);
                  }
               }
               finally
               {
                  // The commit in finally stores the change and also ends the transaction when the
                  // entity was not a ZenvaNexEntityMgd.
                  tr.Commit();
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
         // Clearing the sink is all that Disconnect has to undo here.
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

      void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData)
      {
         GetCurrentValueData(pUnk, ref varData);
      }
   }



   /// <summary>
   /// On/off switch for the ePath bit of extractType, next to PathLTypeProperty in the path
   /// category.
   /// </summary>
   [Guid("7ae7251f-a525-4be6-9927-ccd85dd0df0b")]
   [ProgId("OPMZenvaNex.CustomProperty.38")]
   [ClassInterface(ClassInterfaceType.None)]
   [ComDefaultInterface(typeof(IDynamicProperty2))]
   [ComVisible(true)]
   public class MiteroEntityExtractPathProperty : BasicProperty,
                                                         IDynamicProperty2
   {
      /// <summary>
      /// Sink from Connect; no value cache.
      /// </summary>
      IDynamicPropertyNotify2 m_pSink = null;

      public MiteroEntityExtractPathProperty()
      {
         // Same category as PathLTypeProperty.
         GroupProperty = EPropertyGroup.eOpmCategoryNamePath;
      }

      public void GetGUID(out System.Guid propGUID)
      {
         propGUID = new System.Guid("7ae7251f-a525-4be6-9927-ccd85dd0df0b");
      }

      public void GetDisplayName(out string szName)
      {
         szName = MiteroUiStrings.Instance().SweptPathPropertyPathExtract;
      }

      /// <summary>
      /// Uses the same enabled test as PathLTypeProperty: analysisType must have ePath.
      /// </summary>
      public void IsPropertyEnabled(object pUnk, out int bEnabled)
      {
        bEnabled = 0;

         Document doc = Application.DocumentManager.MdiActiveDocument;
         ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
         if (id.IsNull) { return; }

         using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
         {
            try
            {
               VelvoTix.ZenvaNexEntityMgd ent = tr.GetObject(id, OpenMode.ForRead) as VelvoTix.ZenvaNexEntityMgd;
               if (ent != null)
               {
                  bEnabled = (ent.analysisType() & VelvoTix.EAnalysisType.ePath) == 0 ? 0 : 1;
               }
            }
            finally
            {
               tr.Commit();
            }
         }
      }

      public void IsPropertyReadOnly(out int bReadonly)
      {
         bReadonly = 0;
      }

      public void GetDescription(out string szName)
      {
         szName = MiteroUiStrings.Instance().SweptPathPropertyPathExtract;
      }

      public void GetCurrentValueName(out string szName)
      {
         throw new COMException("Not implemented", unchecked((int)0x80004001));
      }

      public void GetCurrentValueType(out ushort varType)
      {
         // Boolean value type, matching the bool from GetCurrentValueData.
         varType = (ushort)System.Runtime.InteropServices.VarEnum.VT_BOOL;
      }

      /// <summary>
      /// Reports false unless the entity opens and extractType has the ePath bit.
      /// </summary>
      public void GetCurrentValueData(object pUnk, ref object pVarData)
      {
         pVarData = false;

         Document doc = Application.DocumentManager.MdiActiveDocument;
         ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
         if (id.IsNull) { return; }

         using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
         {
            try
            {
               VelvoTix.ZenvaNexEntityMgd ent = tr.GetObject(id, OpenMode.ForRead) as VelvoTix.ZenvaNexEntityMgd;
               if (ent != null)
               {
                  pVarData = (ent.extractType() & VelvoTix.EAnalysisType.ePath) != 0;
               }
            }
            finally
            {
               tr.Commit();
            }
         }
      }

      /// <summary>
      /// Sets or clears only ePath in extractType and keeps the envelope bits.
      /// </summary>
      public void SetCurrentValueData(object pUnk, object varData)
      {
         Document doc = Application.DocumentManager.MdiActiveDocument;
         ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
         if (id.IsNull) { return; }

         using (DocumentLock docLock = doc.LockDocument())
         {
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
               try
               {
                  VelvoTix.ZenvaNexEntityMgd ent = tr.GetObject(id, OpenMode.ForWrite) as VelvoTix.ZenvaNexEntityMgd;
                  if (ent != null)
                  {
                     // Example: extractType = ePath | eEnvelopeBuffer with varData false gives
                     // eEnvelopeBuffer; with varData true the value stays ePath | eEnvelopeBuffer.
                     int value = (int)ent.extractType();
                     if ((bool)varData) { value |= (int)VelvoTix.EAnalysisType.ePath; }
                     else { value &= ~(int)VelvoTix.EAnalysisType.ePath; }
                     ent.setExtractType((VelvoTix.EAnalysisType)value);
                  }
               }
               finally
               {
                  // Commit runs in finally, so a non-matching object still ends the transaction
                  // cleanly.
                  tr.Commit();
               }
            }
         }
      }
      public void Connect(object pSink)
      {
         // The cast requires the sink to implement IDynamicPropertyNotify2.
         m_pSink = (IDynamicPropertyNotify2)pSink;
      }

      public void Disconnect()
      {
         // Releases the sink; there is no cache to clear.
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
      /// Forwards the interface call to the public GetCurrentValueData, the same as the other
      /// explicit members.
      /// </summary>
      void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData)
      {
         GetCurrentValueData(pUnk, ref varData);
      }
   }
}
