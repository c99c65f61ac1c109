/*
 * Exposes the text colour stored with a vehicle profile block as a colour entry in the property
 * palette. IsPropertyEnabled shows the entry only for objects that carry a profile.
 * GetCurrentValueData reads the stored RGB and reports it as an ACI index. SetCurrentValueData
 * turns an index back into RGB, writes the profile to the extension dictionary, rebuilds the block
 * record and redraws the reference. Every call opens its own transaction on the active document.
 */
namespace UiConnector;

using System;
using System.Runtime.InteropServices;

using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

using Brimerix.OPM;

[Guid("2f14f303-4ab6-40f8-bbaf-70b57909b491")]
[ClassInterface(ClassInterfaceType.None)]
[ProgId("OPMZenvaNex.CustomProperty.29")]
[ComDefaultInterface(typeof(IDynamicProperty2))]
[ComVisible(true)]
public class ProfileTxtColorProperty : BasicProperty, IDynamicProperty2
{
	private IDynamicPropertyNotify2 m_pSink = null;

	public ProfileTxtColorProperty()
	{
		// Assigning the profile category groups this entry with the other profile settings in the
		// palette.
		GroupProperty = EPropertyGroup.eOpmCategoryNameProfile;
	}

	public void GetGUID(out Guid propGUID)
	{
		propGUID = new("2f14f303-4ab6-40f8-bbaf-70b57909b491");
	}

	public void GetDisplayName(out string szName)
	{
		szName = MiteroUiStrings.Instance().SweptPathPropertyProfileTxtColor;
	}

	public void IsPropertyEnabled(Object pUnk, out int bEnabled)
	{
		// Disabled by default: a null ObjectId, or an object without a readable profile, leaves
		// the entry hidden.
		bEnabled = 0;

		var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
		var id = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
		if (id.IsNull)
		{
			return;
		}

		// @note: According to below checks the property shows up
		// when
		// - ExtensionDictionary exists
		// - MiteroVehicleProfileKey exists
		using (var trans = doc.Database.TransactionManager.StartTransaction())
		{
			try
			{
				var profileBlockRef = trans.GetObject(id, OpenMode.ForRead) as Entity;

				if (MiteroProfileUtils.MiteroVehicleProfileFromExtensionDictionary(trans, profileBlockRef, out _) == null)
				{
					return;
				}

				bEnabled = 1;
			}
			finally
			{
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
		szName = MiteroUiStrings.Instance().SweptPathPropertyProfileTxtColor;
	}

	public void GetCurrentValueName(out string szName)
	{
		szName = "ACAD_COLOR";
	}

	public void GetCurrentValueType(out UInt16 varType)
	{
		varType = 29; // VT_USERDEFINED
	}

	public void GetCurrentValueData(Object pUnk, ref Object pVarData)
	{
		// This preset is what the palette receives when the object can't be resolved or holds no
		// profile.
		pVarData = 256;		// @note: DXF code of Bylayer color.

		var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
		var id = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
		if (id.IsNull)
		{
			return;
		}

		using (var trans = doc.Database.TransactionManager.StartTransaction())
		{
			try
			{
				var profileBlockRef = trans.GetObject(id, OpenMode.ForRead) as Entity;

				var profile = MiteroProfileUtils.MiteroVehicleProfileFromExtensionDictionary(trans, profileBlockRef, out _);
				if (profile == null)
				{
					return;
				}

				var textColor = MiteroUtils.ColorFromTrueColor(profile.TextColor);

				// The stored RGB is reduced to the nearest colour index. Setting an index and
				// reading it back gives the same index, but an RGB value written by other code may
				// show as a neighbouring index.
				pVarData = (int)Autodesk.AutoCAD.Colors.EntityColor.LookUpAci(textColor.Red, textColor.Green, textColor.Blue);
			}
			finally
			{
				trans.Commit();
			}
		}
	}

	public void SetCurrentValueData(Object pUnk, Object varData)
	{
		// Unboxing needs a boxed int; any other boxed type throws InvalidCastException before the
		// document is touched.
		int aci = (int)varData;

		var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
		var id = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
		if (id.IsNull)
		{
			return;
		}

		using (var docLock = doc.LockDocument())
		{
			using (var trans = doc.Database.TransactionManager.StartTransaction())
			{
				try
				{
					// @note: Use read mode here as we may add any needed dictionary later on.
					var profileBlockRef = trans.GetObject(id, OpenMode.ForRead) as BlockReference;
					if (profileBlockRef is null)
					{
						return;
					}

					var profile = MiteroProfileUtils.MiteroVehicleProfileFromExtensionDictionary(
						trans,
						profileBlockRef,
						out var profileSweptPathDictIdResult);

					if (profile == null || aci > 255)
					{
						return;
					}

					// Casting to byte keeps only the low 8 bits in an unchecked context, so
					// indexes from 0 to 255 pass unchanged and larger values wrap.
					profile.TextColor = Autodesk.AutoCAD.Colors.EntityColor.LookUpRgb((byte)aci);
					// Saves the changed profile under the dictionary id returned by the read
					// above, before the block definition is rebuilt from the same profile.
					MiteroProfileUtils.CreateProfileExtensionDictionary(
						trans,
						profileSweptPathDictIdResult,
						profileBlockRef,
						profile);

					if (MiteroProfileUtils.UpdateProfileBlockTableRecord(
						trans,
						profileSweptPathDictIdResult,
						profileBlockRef,
						profile,
						false))
					{
						// The upgrade is needed because the reference was opened for read. Redraw
						// happens only when UpdateProfileBlockTableRecord returns true.
						profileBlockRef.UpgradeOpen();
						profileBlockRef.RecordGraphicsModified(true);
					}
				}
				finally
				{
					trans.Commit();
				}
			}
		}
	}

	public void Connect(Object pSink)
	{
		// The cast throws InvalidCastException if the sink does not implement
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

	void IDynamicProperty2.GetCurrentValueData(Object pUnk, ref Object varData)
	{
		GetCurrentValueData(pUnk, ref varData);
	}
}
