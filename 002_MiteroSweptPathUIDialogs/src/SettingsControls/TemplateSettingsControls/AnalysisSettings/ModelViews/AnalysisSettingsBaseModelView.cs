/*
 * Shared view model for the horizontal and vertical analysis display settings: the visibility
 * switches, colors, line types, hatch pattern and transparency. Init copies the data model's
 * values into bindable properties and into six color pickers, and Save writes every value back to
 * ContextData. Hatch patterns and line types come from the swept-settings service when the object
 * is built. Subclasses call this Init first and then adjust the pickers they show.
 */
using Mitero.UIContext.IModels;

namespace Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls.AnalysisSettings.ModelViews
{
	internal class AnalysisSettingsBaseModelView<T> : TemplateSettingsBase<T> where T : IAnalysisSettings
	{
		public AnalysisSettingsBaseModelView()
		{
			// Fetched once per instance when it is constructed, not on each Init.
			Hatches = SweptPathUIGlobals.SweptSettingsService.GetHashes();
			LineTypes = SweptPathUIGlobals.SweptSettingsService.GetLineTypes();

			// i runs from 0 to 9, giving the transparency choices 0, 10, 20 … 90.
			for (int i = 0; i < 10; i++)
				TransparencyValues.Add(i * 10);

			// Each color gets its own picker list, so choosing one color does not affect the
			// others.
			VehicleColor = new ColorsViewModel();
			AxleTracesColor = new ColorsViewModel();
			PathColor = new ColorsViewModel();
			HatchColor = new ColorsViewModel();
			EnvelopColor = new ColorsViewModel();
			WheelsoutLineColor = new ColorsViewModel();
		}

		public ColorsViewModel AxleTracesColor { get; set; }
		public string AxleTracesLineType { get => GetValue<string>(); set => SetValue(value); }
		public bool DirectionChanges { get => GetValue<bool>(); set => SetValue(value); }
		public bool End { get => GetValue<bool>(); set => SetValue(value); }
		public ColorsViewModel EnvelopColor { get; set; }
		public string EnvelopLineType { get => GetValue<string>(); set => SetValue(value); }
		public ColorsViewModel HatchColor { get; set; }
		public string HatchPattern { get => GetValue<string>(); set => SetValue(value); }
		public int HatchTransparency { get => GetValue<int>(); set => SetValue(value); }
		public bool IsAxlesTracesChecked { get => GetValue<bool>(); set => SetValue(value); }
		public bool IsEnvelopChecked { get => GetValue<bool>(); set => SetValue(value); }
		public bool IsHatchChecked { get => GetValue<bool>(); set => SetValue(value); }
		public bool IsPathChecked { get => GetValue<bool>(); set => SetValue(value); }
		public bool IsWheelsoutLineChecked { get => GetValue<bool>(); set => SetValue(value); }
		public ColorsViewModel PathColor { get; set; }
		public string PathLineType { get => GetValue<string>(); set => SetValue(value); }
		public bool Start { get => GetValue<bool>(); set => SetValue(value); }
		public ColorsViewModel VehicleColor { get; set; }
		public ColorsViewModel WheelsoutLineColor { get; set; }
		public string WheelsOutlineLineType { get => GetValue<string>(); set => SetValue(value); }


		/// <summary>
		/// Filled only by the constructor loop above.
		/// </summary>
		public List<int> TransparencyValues { get; set; } = [];

		/// <summary>
		/// base.Init runs first; the copies below then go through the property setters.
		/// DirectionChanges is not read here, and the horizontal subclass sets it itself.
		/// </summary>
		public override void Init(T dataModel)
		{
			base.Init(dataModel);
			IsEnvelopChecked = dataModel.IsEnvelopChecked;
			IsHatchChecked = dataModel.IsHatchChecked;
			IsPathChecked = dataModel.IsPathChecked;
			IsAxlesTracesChecked = dataModel.IsAxlesTracesChecked;
			IsWheelsoutLineChecked = dataModel.IsWheelsoutLineChecked;
			VehicleColor.SetSelectedColor(dataModel.VehicleColor);
			AxleTracesColor.SetSelectedColor(dataModel.AxleTracesColor);
			PathColor.SetSelectedColor(dataModel.PathColor);
			HatchColor.SetSelectedColor(dataModel.HatchColor);
			EnvelopColor.SetSelectedColor(dataModel.EnvelopColor);
			WheelsoutLineColor.SetSelectedColor(dataModel.WheelsoutLineColor);
			EnvelopLineType = dataModel.EnvelopLineType;
			HatchPattern = dataModel.HatchPattern;
			PathLineType = dataModel.PathLineType;
			WheelsOutlineLineType = dataModel.WheelsOutlineLineType;
			AxleTracesLineType = dataModel.AxleTracesLineType;
			HatchTransparency = dataModel.HatchTransparency;
			Start = dataModel.Start;
			End = dataModel.End;
		}

		/// <summary>
		/// Each color is written as its picker's SelectedColor.ContextData, so every picker needs a
		/// selection, such as the one Init makes, before Save runs. Save also writes
		/// DirectionChanges, which the base Init never loads.
		/// </summary>
		public override void Save()
		{
			ContextData.IsEnvelopChecked = IsEnvelopChecked;
			ContextData.IsHatchChecked = IsHatchChecked;
			ContextData.IsPathChecked = IsPathChecked;
			ContextData.IsAxlesTracesChecked = IsAxlesTracesChecked;
			ContextData.IsWheelsoutLineChecked = IsWheelsoutLineChecked;
			ContextData.VehicleColor = VehicleColor.SelectedColor.ContextData;
			ContextData.AxleTracesColor = AxleTracesColor.SelectedColor.ContextData;
			ContextData.PathColor = PathColor.SelectedColor.ContextData;
			ContextData.HatchColor = HatchColor.SelectedColor.ContextData;
			ContextData.EnvelopColor = EnvelopColor.SelectedColor.ContextData;
			ContextData.WheelsoutLineColor = WheelsoutLineColor.SelectedColor.ContextData;
			ContextData.EnvelopLineType = EnvelopLineType;
			ContextData.HatchPattern = HatchPattern;
			ContextData.PathLineType = PathLineType;
			ContextData.WheelsOutlineLineType = WheelsOutlineLineType;
			ContextData.AxleTracesLineType = AxleTracesLineType;
			ContextData.Start = Start;
			ContextData.DirectionChanges = DirectionChanges;
			ContextData.End = End;
			ContextData.HatchTransparency = HatchTransparency;
		}

	}
}
