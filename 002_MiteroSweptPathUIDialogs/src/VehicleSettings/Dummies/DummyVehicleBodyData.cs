/*
 * Placeholder vehicle body data. The constructor fills in random styles and dimensions, and the
 * two style actions stand in for a drawing-engine step by asking the user through a message box.
 * Validate checks height, width and length, then appends the inherited reports.
 */
using Mitero.Shared;
using Mitero.SweptPathUI.Abstracts;
using Mitero.SweptPathUI.DummyServices;
using Mitero.UIContext.Enums;
using Mitero.UIContext.Events;
using Mitero.UIContext.IModels;
using Mitero.WPF.Helpers;
using static Mitero.WPF.MiteroStyleGlobals;
using Mitero.WPF.Services;
using Mitero.WPF.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Mitero.SweptPathUI.Dialogs.VehicleSettings.Dummies;

internal class DummyVehicleBodyData : DummyVehicleSettingsBaseContext, IVehicleBodyData
{
    #region C'tor

    public DummyVehicleBodyData()
    {
        VerticalStyle = EnumEx.GetRandomValue(typeof(BodyStyle));
        PlanStyle = EnumEx.GetRandomValue(typeof(BodyStyle));
        // Wheelbase, front overhang, width and height are scaled to 0–10 and rounded to two
        // places.
        Wheelbase = Math.Round(random.NextDouble() * 10, 2);
        FrontOverHang = Math.Round(random.NextDouble() * 10, 2);
        // Cargo length, ground clearance, cabin length and chassis width use unscaled NextDouble,
        // so they fall between 0.00 and 1.00 after rounding.
        CargoSectionLength = Math.Round(random.NextDouble(), 2);
        // Next(3, 10) excludes 10, so Length is a whole number from 3 to 9.
        Length = random.Next(3, 10);
        Width = Math.Round(random.NextDouble() * 10, 2);
        Height = Math.Round(random.NextDouble() * 10, 2);
        GroundClearance = Math.Round(random.NextDouble(), 2);
        CabinLength = Math.Round(random.NextDouble(), 2);
        ChassisWidth = Math.Round(random.NextDouble(), 2);
    }

    #endregion

    #region Properties

    public double CabinLength { get; set; }
    public double CargoSectionLength { get; set; }
    public double ChassisWidth { get; set; }
    public double FrontOverHang { get; set; }
    public double GroundClearance { get; set; }
    public double Height { get; set; }
    public double Length { get; set; }
    public string PlanStyle { get; set; }
    public string VerticalStyle { get; set; }
    public double Wheelbase { get; set; }
    public double Width { get; set; }

    #endregion

    #region Methods

    public override void Remove()
    {
        SweptPathUIGlobals.LibService.RemoveVehicleBody(Id);
    }

    public bool SetPlanStyleAction(ISettingsContextModel[] settingsContextModel)
    {
        // This returns true only when the user picks OK; choosing No stands for a cancelled style
        // change.
        return Msgservice.AlertUser(Application.Current.MainWindow.Handle(), "Allow Plan", "this is a simulation that the user is using Cad Drawing engine, hitting No will simulate a cancel state, otherwise it is accepted as user defined", [Statics.OK, Statics.NO]) == Statics.OK;
    }

    public bool SetVerticalStyleAction(ISettingsContextModel[] settingsContextModel)
    {
        return Msgservice.AlertUser(Application.Current.MainWindow.Handle(), "Allow Vertical", "this is a simulation that the user is using Cad Drawing engine, hitting No will simulate a cancel state, otherwise it is accepted as user defined", [Statics.OK, Statics.NO]) == Statics.OK;
    }

    #endregion

    #region Validation

    public override IEnumerable<IValidationReport> Validate()
    {
        List<IValidationReport> reports = [];

        // Rounding can give 0.00 straight from the constructor, since 0.0004 × 10 rounds to 0, and
        // that fails this check and adds a report.
        if (Height <= 0)
        {
            reports.Add(new DummyValidationReport("Height", "Height must be greater than 0"));
        }

        if (Width <= 0)
        {
            reports.Add(new DummyValidationReport("Width", "Width must be greater than 0"));
        }

        // The constructor never gives a Length below 3, so this check only fires for values set
        // later through the setter.
        if (Length <= 0)
        {
            reports.Add(new DummyValidationReport("Length", "Length must be greater than 0"));
        }

        // Concat is lazy, so the base reports, which DummyVehicleSettingsBaseContext returns
        // empty, are only read when the caller enumerates the result.
        return reports.Concat(base.Validate());
    }

    #endregion

    #region IWindowHandler 

    public event EventHandler<AddValueChangedArgs> GetWindowHandle;

    #endregion
}
