/*
 * View model behind the clash detection dialog, which edits the envelope and envelope buffer clash
 * types of a group, plus vehicle axles for horizontal settings contexts. Init copies each
 * context's active flag and turns its selected layers and entities into summary strings. Per-type
 * commands let the user pick entities in the drawing, pick layers in a LayerSelectionDialog, or
 * clear entities, and they refresh the matching summary when the context reports success. Save
 * writes the check box flags back to the contexts and saves the group; it runs when the dialog is
 * confirmed.
 */
using Mitero.Shared;
using Mitero.UIContext.IDialogs;
using Mitero.WPF.Assets.Fonts;
using Mitero.WPF.Helpers.Commons;
using Mitero.WPF;
using System;
using System.Linq;

namespace Mitero.SweptPathUI.Dialogs.ClashSettingsControl.ViewModels;

internal class ClashDetectionViewModel : ModelViewBase<IClashGroupContext>
{
	public ClashDetectionViewModel()
	{
	}

	public bool ClashAxle { get => GetValue<bool>(nameof(ClashAxle)); set => SetValue(value, nameof(ClashAxle)); }
	public MiteroCommand ClashAxleClearEntitiesCommand { get; set; }
	/// <summary>
	/// Null unless Init finds a horizontal settings context; Save checks for null before writing
	/// the axle flag.
	/// </summary>
	public IClashAxlesTracesContext ClashAxleContext { get; set; }
	public string ClashAxleEntities { get => GetValue<string>(nameof(ClashAxleEntities)); set => SetValue(value, nameof(ClashAxleEntities)); }
	public string ClashAxleLayersList { get => GetValue<string>(nameof(ClashAxleLayersList)); set => SetValue(value, nameof(ClashAxleLayersList)); }
	public MiteroCommand ClashAxleRequestEntitiesCommand { get; set; }
	public MiteroCommand ClashAxleSelectLayersCommand { get; set; }
	public string ClashAxlesLayersName { get => GetValue<string>(nameof(ClashAxlesLayersName)); set => SetValue(value, nameof(ClashAxlesLayersName)); }
	public bool ClashBuffer { get => GetValue<bool>(nameof(ClashBuffer)); set => SetValue(value, nameof(ClashBuffer)); }
	public MiteroCommand ClashBufferClearEntitiesCommand { get; set; }
	public IClashEnvelopSafetyContext ClashBufferContext { get; set; }
	public string ClashBufferEntities { get => GetValue<string>(nameof(ClashBufferEntities)); set => SetValue(value, nameof(ClashBufferEntities)); }
	public string ClashBufferLayerNames { get => GetValue<string>(nameof(ClashBufferLayerNames)); set => SetValue(value, nameof(ClashBufferLayerNames)); }
	public string ClashBufferLayersList { get => GetValue<string>(nameof(ClashBufferLayersList)); set => SetValue(value, nameof(ClashBufferLayersList)); }
	public MiteroCommand ClashBufferRequestEntitiesCommand { get; set; }
	public MiteroCommand ClashBufferSelectLayersCommand { get; set; }
	public bool ClashEnvelop { get => GetValue<bool>(nameof(ClashEnvelop)); set => SetValue(value, nameof(ClashEnvelop)); }
	public MiteroCommand ClashEnvelopClearEntitiesCommand { get; set; }
	public IClashEnvelopContext ClashEnvelopContext { get; set; }
	public string ClashEnvelopeLayersList { get => GetValue<string>(nameof(ClashEnvelopeLayersList)); set => SetValue(value, nameof(ClashEnvelopeLayersList)); }
	public string ClashEnvelopeLayersName { get => GetValue<string>(nameof(ClashEnvelopeLayersName)); set => SetValue(value, nameof(ClashEnvelopeLayersName)); }
	public string ClashEnvelopEntities { get => GetValue<string>(nameof(ClashEnvelopEntities)); set => SetValue(value, nameof(ClashEnvelopEntities)); }
	public MiteroCommand ClashEnvelopRequestEntitiesCommand { get; set; }
	public MiteroCommand ClashEnvelopSelectLayersCommand { get; set; }
	public bool IsVerticalChecked { get => GetValue<bool>(nameof(IsVerticalChecked)); set => SetValue(value, nameof(IsVerticalChecked)); }
	/// <summary>
	/// Set only by Init, and only when the group carries axle settings.
	/// </summary>
	public bool ShowClashAxleSettings { get => GetValue<bool>(nameof(ShowClashAxleSettings)); set => SetValue(value, nameof(ShowClashAxleSettings)); }
	/// <summary>
	/// Clears the axle context's entities and rebuilds the summary only if the context reports
	/// success. Exceptions are shown to the user as warnings instead of propagating.
	/// </summary>
	public void ClashAxleClearEntities(object x)
	{
		try
		{
			if (ClearEntities(ClashAxleContext))
			{
				ClashAxleEntities = GetDisplayEntityList(ClashAxleContext);
			}
		}
		catch (Exception ex)
		{
			MiteroStyleGlobals.Msgservice.AlertUser(WindowHandle, Statics.WARNING, ex.Message, WPF.Services.MessageType.Warning);
		}
	}

	/// <summary>
	/// Lets the user pick axle entities in the drawing. On success it refreshes the count text and
	/// saves the whole group right away, before the dialog is confirmed.
	/// </summary>
	public void ClashAxleRequestEntities(object x)
	{
		try
		{
			if (!RequestEntities(ClashAxleContext)) return;

			ClashAxleEntities = GetDisplayEntityList(ClashAxleContext);
			ContextData.Save();
		}
		catch (Exception ex)
		{
			MiteroStyleGlobals.Msgservice.AlertUser(WindowHandle, Statics.WARNING, ex.Message, WPF.Services.MessageType.Warning);
		}
	}

	/// <summary>
	/// Opens the layer picker for the axle context and refreshes the layer summary only when the
	/// picker returns true.
	/// </summary>
	public void ClashAxleSelectLayers(object x)
	{
		try
		{
			if (RequestLayers(ClashAxleContext))
			{
				ClashAxleLayersList = GetLayersList(ClashAxleContext);
			}
		}
		catch (Exception ex)
		{

		}
	}

	public void ClashBufferClearEntities(object x)
	{
		try
		{
			if (ClearEntities(ClashBufferContext))
			{
				ClashBufferEntities = GetDisplayEntityList(ClashBufferContext);
			}
		}
		catch (Exception ex)
		{
			MiteroStyleGlobals.Msgservice.AlertUser(WindowHandle, Statics.WARNING, ex.Message, WPF.Services.MessageType.Warning);
		}
	}

	public void ClashBufferRequestEntities(object x)
	{
		try
		{
			if (!RequestEntities(ClashBufferContext)) return;

			ClashBufferEntities = GetDisplayEntityList(ClashBufferContext);
		}
		catch (Exception ex)
		{
			MiteroStyleGlobals.Msgservice.AlertUser(WindowHandle, Statics.WARNING, ex.Message, WPF.Services.MessageType.Warning);
		}
	}

	public void ClashBufferSelectLayers(object x)
	{
		try
		{
			if (RequestLayers(ClashBufferContext))
			{
				ClashBufferLayersList = GetLayersList(ClashBufferContext);
			}
		}
		catch (Exception ex)
		{

		}
	}

	public void ClashEnvelopClearEntities(object x)
	{
		try
		{
			if (ClearEntities(ClashEnvelopContext))
			{
				ClashEnvelopEntities = GetDisplayEntityList(ClashEnvelopContext);
			}
		}
		catch (Exception ex)
		{
			MiteroStyleGlobals.Msgservice.AlertUser(WindowHandle, Statics.WARNING, ex.Message, WPF.Services.MessageType.Warning);
		}
	}

	public void ClashEnvelopRequestEntities(object x)
	{
		try
		{
			if (!RequestEntities(ClashEnvelopContext)) return;

			ClashEnvelopEntities = GetDisplayEntityList(ClashEnvelopContext);
		}
		catch (Exception ex)
		{
			MiteroStyleGlobals.Msgservice.AlertUser(WindowHandle, Statics.WARNING, ex.Message, WPF.Services.MessageType.Warning);
		}
	}

	public void ClashEnvelopSelectLayers(object x)
	{
		try
		{
			if (RequestLayers(ClashEnvelopContext))
			{
				ClashEnvelopeLayersList = GetLayersList(ClashEnvelopContext);
			}
		}
		catch (Exception ex)
		{

		}
	}

	/// <summary>
	/// The cancel caption is set first. The sub-contexts are then read from ContextData after
	/// base.Init has taken in dataModel.
	/// </summary>
	public override void Init(IClashGroupContext dataModel)
	{
		CloseDialogCommand.Title = Statics.CANCEL;
		base.Init(dataModel);
		
		ClashEnvelopContext = ContextData.ClashEnvelopContext;
		ClashBufferContext = ContextData.ClashEnvelopBufferContext;

		ClashEnvelop = ClashEnvelopContext.IsActive;
		ClashEnvelopeLayersList = GetLayersList(ClashEnvelopContext);
		ClashEnvelopEntities = GetDisplayEntityList(ClashEnvelopContext);

		ClashBuffer = ClashBufferContext.IsActive;
		ClashBufferLayersList = GetLayersList(ClashBufferContext);
		ClashBufferEntities = GetDisplayEntityList(ClashBufferContext);

		// Only horizontal settings contexts have an axle context. Otherwise ClashAxleContext stays
		// null and ShowClashAxleSettings is not set.
		if (dataModel is IClashHorizontalSettingsContext withAxles)
		{
			ShowClashAxleSettings = true;
			ClashAxleContext = withAxles.ClashVehicleAxleContext;
			ClashAxle = ClashAxleContext.IsActive;
			ClashAxleLayersList = GetLayersList(ClashAxleContext);
			ClashAxleEntities = GetDisplayEntityList(ClashAxleContext);
		}
	}

	/// <summary>
	/// Copies the three check box states into their contexts, skipping the axle flag when there is
	/// no axle context, then saves the group.
	/// </summary>
	public override void Save()
	{
		ClashBufferContext.IsActive = ClashBuffer;
		ClashEnvelopContext.IsActive = ClashEnvelop;
		if (ClashAxleContext != null) ClashAxleContext.IsActive = ClashAxle;
		ContextData.Save();
	}

	protected override void ConfirmDialog(object x)
	{
		// The base confirm runs first, then the edited flags are written back and saved.
		base.ConfirmDialog(x);
		Save();
	}
	/// <summary>
	/// Creates the nine per-type commands after the base ones. Each has a can-execute of x =&gt;
	/// true, so the command itself never disables its button.
	/// </summary>
	protected override void FillContextCommands()
	{
		base.FillContextCommands();
		ClashEnvelopRequestEntitiesCommand = new MiteroCommand(ClashEnvelopRequestEntities, Statics.SELECTENTITIESINDRAWING, Glyphs.ITTYauto, x => true);
		ClashEnvelopSelectLayersCommand = new MiteroCommand(ClashEnvelopSelectLayers, Statics.SELECT, Glyphs.ITTYfa_list, x => true);
		ClashAxleRequestEntitiesCommand = new MiteroCommand(ClashAxleRequestEntities, Statics.SELECTENTITIESINDRAWING, Glyphs.ITTYauto, x => true);
		ClashBufferRequestEntitiesCommand = new MiteroCommand(ClashBufferRequestEntities, Statics.SELECTENTITIESINDRAWING, Glyphs.ITTYauto, x => true);
		ClashAxleSelectLayersCommand = new MiteroCommand(ClashAxleSelectLayers, Statics.SELECT, Glyphs.ITTYfa_list, x => true);
		ClashBufferSelectLayersCommand = new MiteroCommand(ClashBufferSelectLayers, Statics.SELECT, Glyphs.ITTYfa_list, x => true);
		ClashEnvelopClearEntitiesCommand = new MiteroCommand(ClashEnvelopClearEntities, Statics.CLEARENTITIES, Glyphs.ITTYclear_add_remove, x => true);
		ClashBufferClearEntitiesCommand = new MiteroCommand(ClashBufferClearEntities, Statics.CLEARENTITIES, Glyphs.ITTYclear_add_remove, x => true);
		ClashAxleClearEntitiesCommand = new MiteroCommand(ClashAxleClearEntities, Statics.CLEARENTITIES, Glyphs.ITTYclear_add_remove, x => true);
	}
	/// <summary>
	/// Returns the context's own result, which decides whether callers refresh the entity summary.
	/// </summary>
	bool ClearEntities(IClashTypeContext context)
	{
		return context.ClearSelectedEntities();
	}

	/// <summary>
	/// Builds the summary from the selection count. For example, 0 gives the no-entities text, 1
	/// gives "1 " plus the lowercased singular text, and 5 gives "5 " plus the plural text.
	/// </summary>
	string GetDisplayEntityList(IClashTypeContext clashContext)
	{
		string result = "";
		var list = clashContext.GetSelectedEntities();
		if (list.Count == 0)
			result = Statics.NOENTITIESSELECTED;
		else if (list.Count == 1)
			result = $"{list.Count} {Statics.ENTITYSELECTED.ToLower()}";
		else
			result = $"{list.Count} {Statics.ENTITIESSELECTED}";
		return result;
	}

	/// <summary>
	/// Besides returning a count summary like GetDisplayEntityList, it stores the comma-joined
	/// layer names in the name property that matches the context's interface. For example, layers A
	/// and B store "A, B" and return "2 " plus the plural layer text.
	/// </summary>
	string GetLayersList(IClashTypeContext clashContext)
	{
		string result = "";
		var list = clashContext.GetSelectedLayers();

		if (clashContext is IClashAxlesTracesContext)
			ClashAxlesLayersName = String.Join(", ", list);
		if (clashContext is IClashEnvelopContext)
			ClashEnvelopeLayersName = String.Join(", ", list);
		else if (clashContext is IClashEnvelopSafetyContext)
			ClashBufferLayerNames = String.Join(", ", list);

		if (list.Count == 0)
			result = Statics.NOLAYERSELECTED;
		else if (list.Count == 1)
			result = $"{list.Count} {Statics.LAYERSELECTED.ToLower()}";
		else
			result = $"{list.Count} {Statics.LAYERSSELECTED}";
		return result;
	}

	/// <summary>
	/// Hides all dialogs so the user can pick in the drawing. The finally block shows them again
	/// even if the request throws.
	/// </summary>
	bool RequestEntities(IClashTypeContext context)
	{
		MiteroStyleGlobals.Msgservice.HideAllDialogs();
		try
		{
			return context.RequestSelectEntities();
		}
		finally
		{
			MiteroStyleGlobals.Msgservice.ShowAllDialogs();
		}
	}

	/// <summary>
	/// Opens a LayerSelectionDialog for the context with this view model as its parent. It returns
	/// true only when ShowWindow's result equals true; any other result gives false.
	/// </summary>
	bool RequestLayers(IClashTypeContext context)
	{
		LayerSelectionDialog layerSelectionDialog = new LayerSelectionDialog(context);
		layerSelectionDialog.ViewModel.SetParentViewModel(this);
		var result = MiteroStyleGlobals.Msgservice.ShowWindow(WindowHandle, layerSelectionDialog);
		if (result == true)
		{
			return true;
		}
		return false;
	}
}
