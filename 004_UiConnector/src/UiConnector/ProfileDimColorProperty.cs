/*
 * Exposes the dimension text colour stored with a vehicle profile block as a colour entry in the
 * property palette. The palette calls IsPropertyEnabled to decide whether to show the entry,
 * GetCurrentValueData to read the colour as an ACI index, and SetCurrentValueData to write an
 * index back. Writing converts the index to RGB, saves the profile, rebuilds the block and redraws
 * it. Each call resolves the COM object to an ObjectId in the active document and runs its own
 * transaction, so calls share no state apart from the sink stored by Connect.
 */
namespace UiConnector;

using System;
using System.Runtime.InteropServices;

using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

using Brimerix.OPM;

/// <summary>
/// This GUID must stay identical to the one GetGUID returns, and the ProgId must differ from those
/// of the other profile property classes.
/// </summary>
[Guid("bb3a6ce2-318b-47d1-aca0-57026ed401fd")]
[ClassInterface(ClassInterfaceType.None)]
[ProgId("OPMZenvaNex.CustomProperty.28")]
[ComDefaultInterface(typeof(IDynamicProperty2))]
[ComVisible(true)]
public class ProfileDimColorProperty : BasicProperty, IDynamicProperty2
{
	private IDynamicPropertyNotify2 m_pSink = null;

	public ProfileDimColorProperty()
	{
		GroupProperty = EPropertyGroup.eOpmCategoryNameProfile;
	}

	public void GetGUID(out Guid propGUID)
	{
		propGUID = new("bb3a6ce2-318b-47d1-aca0-57026ed401fd");
	}

	public void GetDisplayName(out string szName)
	{
		szName = MiteroUiStrings.Instance().SweptPathPropertyProfileDimColor;
	}

	public void IsPropertyEnabled(Object pUnk, out int bEnabled)
	{
		// The entry starts disabled, so every early return hides it. Only an object from which a
		// profile can be read reaches the assignment below.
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
				// Committing in finally ends the transaction on every path, including the early
				// return. Nothing was opened for write here, so the commit changes nothing in the
				// drawing.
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
		szName = MiteroUiStrings.Instance().SweptPathPropertyProfileDimColor;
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
		pVarData = 256;		// @note: DXF code of ByLayer color.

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

				var dimTextColor = MiteroUtils.ColorFromTrueColor(profile.DimTextColor);

				// LookUpAci maps the stored RGB to the nearest colour index. A stored pure red
				// (255, 0, 0) shows as index 1, and a colour that has no exact index shows as the
				// closest one.
				pVarData = (int)Autodesk.AutoCAD.Colors.EntityColor.LookUpAci(dimTextColor.Red, dimTextColor.Green, dimTextColor.Blue);
			}
			finally
			{
				trans.Commit();
			}
		}
	}

	public void SetCurrentValueData(Object pUnk, Object varData)
	{
		int aci = (int)varData;

		var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
		var id = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
		if (id.IsNull)
		{
			return;
		}

		// The document must be locked because the palette writes to the database outside of a
		// command.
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

					// The index is narrowed to a byte, so in an unchecked context only its low 8
					// bits survive and 256 becomes 0. LookUpRgb then turns the index into the RGB
					// value that the profile stores.
					profile.DimTextColor = Autodesk.AutoCAD.Colors.EntityColor.LookUpRgb((byte)aci);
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
						// RecordGraphicsModified needs the reference open for write, so it is
						// upgraded from read mode first. The redraw is requested only when the
						// block record update returns true.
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
		m_pSink = (IDynamicPropertyNotify2)pSink;
	}

	public void Disconnect()
	{
		m_pSink = null;
	}

	/// <summary>
	/// The explicit interface members forward to the public ones, so calls through
	/// IDynamicProperty2 and direct calls run the same code.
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

	void IDynamicProperty2.GetCurrentValueData(Object pUnk, ref Object varData)
	{
		GetCurrentValueData(pUnk, ref varData);
	}
}
