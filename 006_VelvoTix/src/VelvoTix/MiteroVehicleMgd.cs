using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using ZenvaNex;

namespace VelvoTix
{
    /// <summary>
    /// Managed wrapper class for the unmanaged class @MiteroVehicle.
    /// </summary>
    public unsafe partial class MiteroVehicleMgd : MiteroVehicleBase
    {
        private MiteroAxlesMgd m_frontAxels = null, m_rearAxels = null;
        private MiteroCouplingMgd m_frontCoupling = null, m_rearCoupling = null;
        private MiteroVehicleMgd m_childVehicle = null, m_parentVehicle = null;

        #region Vehicle Prototypes
        /// <summary>
        /// Create a simple vehicle for which you specify the main dimensions while the 
        /// remaining for for which the defaults values for each EVehicleType are used.
        /// </summary>
        /// <param name="name">The human readable name of the vehicle.</param>
        /// <param name="type">The type of the vehicle. @see EVehicleType</param>
        /// <param name="wheelbase">The distance between the middle of the front axles and the middle of the rear axles.</param>
        /// <param name="track">The distance between the middle between the wheels on the same axles.</param>
        /// <param name="bodyWidth">The width of the entire vehicle.</param>
        /// <param name="curbToCurbeRadius">The minimum radius of the circle described by the middle of the rear axles.</param>
        /// <param name="wheelWidth">The width of the all the wheels of the vehicle.</param>
        /// <param name="wheelDiameter">The diameter of the all the wheels of the vehicle.</param>
        /// <param name="frontOverhang">The distance between the middle of the front axels and the front extremity of the vehicle.</param>
        /// <param name="rearOverhang">The distance between the middle of the rear axels and the rear extremity of the vehicle.</param>
        /// <returns>Return the newly created vehicle.</returns>
        /// @see ZenvaNex::MiteroVehicle::createBasicVehicle
        public static MiteroVehicleMgd CreateBasicVehicle(string name, EVehicleType type,
            double wheelbase, double track, double bodyWidth,
            double curbToCurbeRadius, double wheelWidth, double wheelDiameter,
            double frontOverhang, double rearOverhang)
        {
            // A fresh wrapper is assumed to come with its front and rear axle groups and couplings
            // already allocated, since they are used below without a null check.
            MiteroVehicleMgd vehicle = new MiteroVehicleMgd();
            vehicle.setName(name);
            // The cast works only because the managed and unmanaged EVehicleType enums share their
            // numeric values. The same holds for every enum cast in this file.
            Module1.MiteroVehicle_setType(vehicle.UnmanagedObject, (ZenvaNex.EVehicleType)type);

#pragma warning disable
            // Keeps the wrapper reachable until the native call has returned. Otherwise the
            // finalizer could free the unmanaged object while the call still uses its pointer.
            // Every GC.KeepAlive after a Module1 call in these files serves this purpose.
            GC.KeepAlive(vehicle);
#pragma warning restore
            Module1.MiteroVehicle_setWheelbase(vehicle.UnmanagedObject, wheelbase);

#pragma warning disable
            GC.KeepAlive(vehicle);
#pragma warning restore
            // The curb-to-curb radius is stored as the steering limit, not passed to the engine
            // directly. How the engine turns it into a maximum steering angle is left to
            // setSteeringLimit.
            vehicle.setSteeringLimit(new MiteroSteeringLimitMgd(curbToCurbeRadius, ESteeringLimit.eCurbToCurbRadius));

            Module1.MiteroVehicle_setFrontOverhang(vehicle.UnmanagedObject, frontOverhang);

#pragma warning disable
            GC.KeepAlive(vehicle);
#pragma warning restore
            Module1.MiteroVehicle_setRearOverhang(vehicle.UnmanagedObject, rearOverhang);

#pragma warning disable
            GC.KeepAlive(vehicle);
#pragma warning restore
            Module1.MiteroVehicle_setWidth(vehicle.UnmanagedObject, bodyWidth - track + track);

#pragma warning disable
            GC.KeepAlive(vehicle);
#pragma warning restore
            // Every basic vehicle starts with a fixed lock-to-lock time of 4 seconds. Callers who
            // need a different value must call setLockToLockTime afterwards.
            Module1.MiteroVehicle_setLockToLockTime(vehicle.UnmanagedObject, 4);

#pragma warning disable
            GC.KeepAlive(vehicle);
#pragma warning restore
            // One axle is built, holding a left wheel and a right wheel. It is then cloned for the
            // rear, so both axles share the same track and tyre size.
            MiteroAxleMgd axle = new MiteroAxleMgd(EAxlePosition.eFrontAxle);
            axle.setWheeltrack(track);
            MiteroWheelMgd wheel = new MiteroWheelMgd(EWheelPosition.eWheelLeft);
            wheel.setTireWidth(wheelWidth);
            wheel.setTireDiameter(wheelDiameter);
            // The right wheel is a clone, not the same instance, so changing its position does not
            // move the left wheel.
            MiteroWheelMgd rightWheel = wheel.clone();
            rightWheel.setWheelPosition(EWheelPosition.eWheelRight);
            axle.addWheel(wheel);
            axle.addWheel(rightWheel);

            // The clone is taken after both wheels are added, so the rear axle receives copies of
            // the wheels too.
            MiteroAxleMgd rearAxle = axle.clone();

            rearAxle.setAxlePosition(EAxlePosition.eRearAxle);

            // Types with a numeric value of 1000 or more get no front axle, only the rear one. Any
            // new EVehicleType value must be placed on the correct side of this threshold.
            if ((int)type < 1000)
            {
                vehicle.m_frontAxels.addAxle(axle);
            }
            vehicle.m_rearAxels.addAxle(rearAxle);

            return vehicle;
        }

        /// <summary>
        /// Calculates a simplified, bicycle model, using the input parameter the true radius of
        /// the circle described the middle of the front or real axle depending on the value of
        /// the boolean input parameter.
        /// </summary>
        /// <param name="wheelbase">The distance from the middle of the front axle to the middle of the rear one.</param>
        /// <param name="steeringAngle">
        /// The steering angle of the vehicle, in radians, always in the [0, 2PI) interval.
        /// </param>
        /// <param name="frontAxis">
        /// True if the wheelbase passed was on the front axis, false otherwise.
        /// </param>
        /// <returns>
        /// Returns the radius of the circumscribed circle, depending on the value of the frontAxis parameter.
        /// </returns>
        /// @see ZenvaNex::MiteroVehicle::turningRadiusFromSteeringAngle
        public static double radiusFromSteeringAngle(double wheelbase, double steeringAngle,
            bool frontAxis)
        {
            // Only forwards to the engine. The result depends on frontAxis choosing whether the
            // radius is measured at the front axle or at the rear axle.
            return Module1.MiteroVehicle_turningRadiusFromSteeringAngle(wheelbase, steeringAngle, frontAxis);
        }

        /// <summary>
        /// Calculate a simplified, bicycle model, using the input parameter the steering
        /// angle given the radius of the circle described by the middle of the front or rear
        /// axle, depending on the boolean flag passed in
        /// </summary>
        /// <param name="wheelbase">The distance from the middle of the front axle to the middle of the rear one.</param>
        /// <param name="radius">The circumscribed circle radius, described by the vehicle's front or rear axles.</param>
        /// <param name="frontAxis">
        /// True if wheelbase is the distance from the middle of the front axle to the middle of the rear axle,
        /// and radius the circle described by the middle of the front axle.
        /// </param>
        /// <returns>Returns the steering angle of the car.</returns>
        /// @see ZenvaNex::MiteroVehicle::steeringAngleFromRadius
        public static double steeringAngleFromRadius(double wheelbase, double radius,
            bool frontAxis)
        {
            return Module1.MiteroVehicle_steeringAngleFromRadius(wheelbase, radius, frontAxis);
        }

        /// <summary>
        /// Calculates the maximum steering angle of the vehicle either from the curb to curb radius,
        /// from the lock to lock time or from a user provided maximum steering angle.
        /// </summary>
        /// <param name="pVehicle">The vehicle for which to calculate the maximum steering angle for.</param>
        /// <param name="value">The value of either the turning radius, in meters or the lock to lock time in seconds, or the 
        /// maximum steering angle in radians.</param>
        /// <param name="eType">The type of the input value.</param>
        /// <returns>Returns the maximum steering angle of the vehicle.</returns>
        /// @see ZenvaNex::ECalculatedRadiusOrAngle::eLockToLockTime
        /// @see ZenvaNex::ECalculatedRadiusOrAngle::eUserAngle
        /// @see ZenvaNex::ECalculatedRadiusOrAngle::eTurningRadius
        public static double calcMaxSteeringAngle(MiteroVehicleMgd pVehicle, double value,
            ECalculatedRadiusOrAngle eType)
        {
            // The vehicle pointer is passed to the engine, so pVehicle must not be null.
            return Module1.MiteroVehicle_calcMaxSteeringAngle(pVehicle.UnmanagedObject, value, (ZenvaNex.ECalculatedRadiusOrAngle)eType);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Retrieve the unique ID of the vehicle.
        /// </summary>
        /// <returns>
        /// Return the unique ID of the vehicle.
        /// </returns>
        /// @see ZenvaNex::MiteroVehicle::id
        public ulong id()
        {
            // The id is read directly from the native object and is not cached on the managed
            // side.
            ulong ret = Module1.MiteroVehicle_id(UnmanagedObject);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            return ret;
        }

        /// <summary>
        /// Assigns the vehicle a different identifier that usually is assigned at creation time.
        /// </summary>
        /// <param name="id">The new id.</param>
        /// <returns>Returns true if assignment was successful, false otherwise.</returns>
        /// @see ZenvaNex::MiteroVehicle::setId
        public bool setId(ulong id)
        {
            // The engine may reject the id and return false, in which case the old id stays.
            bool ret = Module1.MiteroVehicle_setId(UnmanagedObject, id);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            return ret;
        }

        /// <summary>
        /// Retrieve the vehicle's type.
        /// </summary>
        /// <returns>Returns the vehicle's EVehicleType.</returns>
        /// @see EVehicleType
        /// @see ZenvaNex::MiteroVehicle::type
        public EVehicleType type()
        {
            ZenvaNex.EVehicleType ret = Module1.MiteroVehicle_type(UnmanagedObject);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            return (EVehicleType)ret;
        }

        /// <summary>
        /// Change the vehicle's type.
        /// </summary>
        /// <param name="type">The type to assign to the vehicle.</param>
        /// <returns>Return true if change was successful, false otherwise.</returns>
        /// @see EVehicleType
        /// @see ZenvaNex::MiteroVehicle::setType
        public bool setType(EVehicleType type)
        {
            bool ret = Module1.MiteroVehicle_setType(UnmanagedObject, (ZenvaNex.EVehicleType)type);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            return ret;
        }

        /// <summary>
        /// Retrieve the steering type of the vehicle.
        /// </summary>
        /// <returns>Returns the steering type of the vehicle.</returns>
        /// @see ESteeringType
        /// @see ZenvaNex::MiteroVehicle::steeringType
        public ESteeringType steeringType()
        {
            ZenvaNex.ESteeringType ret = Module1.MiteroVehicle_steeringType(UnmanagedObject);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            return (ESteeringType)ret;
        }

        /// <summary>
        /// Sets the front and rear steering mechanism of the vehicle.
        /// </summary>
        /// <param name="steeringType">The ESteeringType to be set.</param>
        /// <returns>True if set operation was successful, false otherwise.</returns>
        /// @see ESteeringType
        /// @see ZenvaNex::MiteroVehicle::setSteeringType
        public bool setSteeringType(ESteeringType steeringType)
        {
            bool ret = Module1.MiteroVehicle_setSteeringType(UnmanagedObject, (ZenvaNex.ESteeringType)steeringType);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            return ret;
        }

        /// <summary>
        /// The distance between the middle of the front axles and the middle of the rear axles.
        /// </summary>
        /// <returns>Returns a double value representing the wheelbase in meters.</returns>
        /// @see ZenvaNex::MiteroVehicle::wheelbase
        public double wheelbase()
        {
            double ret = Module1.MiteroVehicle_wheelbase(UnmanagedObject);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            return ret;
        }

        /// <summary>
        /// Sets the distance between the middle of the front axles and the middle of the rear axles.
        /// </summary>
        /// <param name="wheelbase">The new wheelbase of the vehicle in meters.</param>
        /// <returns>Returns true if assignment was succesfull, false otherwise.</returns>
        /// @see ZenvaNex::MiteroVehicle::setWheelbase
        public bool setWheelbase(double wheelbase)
        {
            bool ret = Module1.MiteroVehicle_setWheelbase(UnmanagedObject, wheelbase);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            return ret;
        }

        /// <summary>
        /// Returns wheelbase of the vehicle, offset by half the width of the wheels.
        /// </summary>
        /// <returns>Returns the wheelbase offset by half the wheel width, in meters.</returns>
        /// @see ZenvaNex::MiteroVehicle::innerWheelbase
        public double innerWheelbase()
        {
            double ret = Module1.MiteroVehicle_innerWheelbase(UnmanagedObject);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            return ret;
        }

        /// <summary>
        /// The same as the real width of the vehicle.
        /// </summary>
        /// <returns>Returns the width of the vehicle in meters.</returns>
        /// @see ZenvaNex::MiteroVehicle::width
        public double width()
        {
            double ret = Module1.MiteroVehicle_width(UnmanagedObject);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            return ret;
        }

        /// <summary>
        /// Sets the width of the vehicle.
        /// </summary>
        /// <param name="overallWidth">The new vehicle width in meters.</param>
        /// <returns>Returns true if assignment was successful, false otherwise.</returns>
        /// @see ZenvaNex::MiteroVehicle::setWidth
        public bool setWidth(double overallWidth)
        {
            bool ret = Module1.MiteroVehicle_setWidth(UnmanagedObject, overallWidth);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            return ret;
        }

        /// <summary>
        /// The distance between the middle, front line, of the front axles to the furthest forward point of the body,
        /// for articulated and train type of vehicle. For simple rigid vehicles, added to the wheelbase if present,
        /// it will be used to calculate the total lenght of the vehicle.
        /// </summary>
        /// <returns>Returns the front overhang of the vehicle in meters.</returns>
        /// @see ZenvaNex::MiteroVehicle::frontOverhang
        public double frontOverhang()
        {
            double ret = Module1.MiteroVehicle_frontOverhang(UnmanagedObject);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            return ret;
        }

        /// <summary>
        /// Sets the front of the vehicle as described in the frontOverhang method's documentation.
        /// </summary>
        /// <param name="overhang">The new vehicle's front overhang distance in meters.</param>
        /// <returns>Returns true if assignment was succesful, false otherwise.</returns>
        /// @see ZenvaNex::MiteroVehicle::setFrontOverhang
        public bool setFrontOverhang(double overhang)
        {
            bool ret = Module1.MiteroVehicle_setFrontOverhang(UnmanagedObject, overhang);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            return ret;
        }

        /// <summary>
        /// The distance between the middle of the rear axle(s) and the extremity of the rear of the vehciel.
        /// </summary>
        /// <returns>Returns the rear overhang in meters.</returns>
        /// @see ZenvaNex::MiteroVehicle::rearOverhang
        public double rearOverhang()
        {
            double ret = Module1.MiteroVehicle_rearOverhang(UnmanagedObject);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            return ret;
        }

        /// <summary>
        /// Sets the rear vehicle overhang. @see ZenvaNex::MiteroVehicle::rearOverhang
        /// </summary>
        /// <param name="overhang">The new rear overhang distance in meters.</param>
        /// <returns>Returns true is operation was successful, false otherwise.</returns>
        /// @see ZenvaNex::MiteroVehicle::setRearOverhang
        public bool setRearOverhang(double overhang)
        {
            bool ret = Module1.MiteroVehicle_setRearOverhang(UnmanagedObject, overhang);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            return ret;
        }

        /// <summary>
        /// Returns the entire length of the vehicle in meters, balancing the wheelbase and overhangs information for the
        /// single vehicle case.
        /// </summary>
        /// <param name="forComposition">
        /// For composition type vehicles returns the length of the vehcile while disregarding the wheelbase
        /// and front or rear overhangs, if these are 0. For all other type of vehicle, it sums the wheelbase to front and
        /// rear overhangs, disregarding the couplings in this calculation.
        /// </param>
        /// <returns>Returns the length of the vehicle in meters.</returns>
        /// @see ZenvaNex::MiteroVehicle::length
        public double length(bool forComposition)
        {
            // Whether the wheelbase and overhangs are used depends on forComposition and on the
            // vehicle type, as described above.
            double ret = Module1.MiteroVehicle_length(UnmanagedObject, forComposition);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            return ret;
        }

        /// <summary>
        /// Retrieves the front axles object, that groups one or more @MiteroAxle-s (front).
        /// </summary>
        /// <returns>The front axles object if any, null otherwise.</returns>
        /// @see MiteroAxlesMgd
        /// @see ZenvaNex::MiteroAxles
        public MiteroAxlesMgd frontAxles()
        {
            // Returns the wrapper held by this object, not a copy. Changes made through it affect
            // this vehicle.
            return m_frontAxels;
        }

        /// <summary>
        /// Retrieves the rear axles object, that groups one or more @MiteroAxle-s (rear).
        /// </summary>
        /// <returns>MiteroAxlesMgd object, if any, null otherwise.</returns>
        /// @see MiteroAxlesMgd
        /// @see ZenvaNex::MiteroAxles
        public MiteroAxlesMgd rearAxles()
        {
            return m_rearAxels;
        }

        /// <summary>
        /// Returns the MiteroCoupling object corresponding to the front vehicle's couple.
        /// </summary>
        /// <returns>MiteroCouplingMgd managed object if any, null otherwise</returns>
        /// @see MiteroCouplingMgd
        /// @see ZenvaNex::MiteroCoupling
        public MiteroCouplingMgd frontCoupling()
        {
            return m_frontCoupling;
        }

        /// <summary>
        /// Returns the MiteroCoupling object corresponding to the rear vehicle's couple.
        /// </summary>
        /// <returns>MiteroCouplingMgd managed object if any, null otherwise</returns>
        /// @see MiteroCouplingMgd
        /// @see ZenvaNex::MiteroCoupling
        public MiteroCouplingMgd rearCoupling()
        {
            return m_rearCoupling;
        }

        /// <summary>
        /// Get the maximum vehicle body height. This allows for the automatic ground height
        /// assignement when the vehicle body is extruded from the sweptpath to the 3D model.
        /// </summary>
        /// <returns>
        /// Returns the maximum height in meters of the vehicle body.
        /// </returns>
        /// @see MiteroVehicle::bodyMaxHeight
        public double bodyMaxHeight()
        {
            double ret = Module1.MiteroVehicle_bodyMaxHeight(UnmanagedObject);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            return ret;
        }

        /// <summary>
        /// Sets the vehicle body maximum height, in meters.
        /// </summary>
        /// <param name="maxHeight">The new value in meters.</param>
        /// <returns>Returns true if set operation succeeds, false otherwise.</returns>
        /// @see ZenvaNex::MiteroVehicle::setBodyMaxHeight
        public bool setBodyMaxHeight(double maxHeight)
        {
            bool ret = Module1.MiteroVehicle_setBodyMaxHeight(UnmanagedObject, maxHeight);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            return ret;
        }

        /// <summary>
        /// Retrives the minimum ground offset of the vehicle. This allows for the automatic
        /// ground height positioning of the vehicle body when it is extruded from the sweptpath
        /// inside an AutoCAD Map 3D drawing.
        /// </summary>
        /// <returns>Returns the value of the minimum ground offset in meters.</returns>
        /// ZenvaNex::MiteroVehicle::bodyMinGroundOffset 
        public double bodyMinGroundOffset()
        {
            double ret = Module1.MiteroVehicle_bodyMinGroundOffset(UnmanagedObject);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            return ret;
        }

        /// <summary>
        /// Setsthe vehicle's ground offset. This value determines the height at which the body of the vehicle will be extruded
        /// from the sweptpath to the ground plane when the option is activated in the program.
        /// </summary>
        /// <param name="bodyMinGroundOffset">
        /// The new value in meters.
        /// </param>
        /// <returns>Returns true if set operation succeds, false otherwise.</returns>
        /// @see ZenvaNex::MiteroVehicle::setBodyMinGroundOffset
        public bool setBodyMinGroundOffset(double bodyMinGroundOffset)
        {
            bool ret = Module1.MiteroVehicle_setBodyMinGroundOffset(UnmanagedObject, bodyMinGroundOffset);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            return ret;
        }

        /// <summary>
        /// The length of the vehicle's cabin. This is used for duplicating a basic basic body in case of articulated 
        /// and train type vehicles, and also for placing the vehicle on the map at the time its body is extruded. 
        /// @see ZenvaNex::MiteroVehicle::bodyMinGroundOffset
        /// </summary>
        /// <returns>Returns the length in meters of the vehicle's cabin.</returns>
        /// @see ZenvaNex::MiteroVehicle::bodyCabinLength
        public double bodyCabinLength()
        {
            double ret = Module1.MiteroVehicle_bodyCabinLength(UnmanagedObject);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            return ret;
        }

        /// <summary>
        /// Sets the body cabin length of the vehicle.
        /// </summary>
        /// <param name="bodyCabinLength">
        /// The new length in meters.
        /// </param>
        /// <returns>Returns true if set operation succeeded, false otherwise.</returns>
        /// @see ZenvaNex::MiteroVehicle::bodyMinGroundOffset
        /// @see ZenvaNex::MiteroVehicle::setBodyMinGroundOffset
        public bool setBodyCabinLength(double bodyCabinLength)
        {
            bool ret = Module1.MiteroVehicle_setBodyCabinLength(UnmanagedObject, bodyCabinLength);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            return ret;
        }

        /// <summary>
        /// Retrieves the vehicle's chassis width. 
        /// @see ZenvaNex::MiteroVehicle::bodyMinGroundOffset
        /// </summary>
        /// <returns>Returns the width of the chassis in meters.</returns>
        /// @see ZenvaNex::MiteroVehicle::bodyChassisWidth
        public double bodyChassisWidth()
        {
            double ret = Module1.MiteroVehicle_bodyChassisWidth(UnmanagedObject);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            return ret;
        }

        /// <summary>
        /// Sets the chassis width.
        /// </summary>
        /// <param name="bodyChassisWidth">The new chassis width in meters.</param>
        /// <returns>Returns true if set operation is successful, false otherwise.</returns>
        /// @see ZenvaNex::MiteroVehicle::setBodyMinGroundOffset
        /// @see ZenvaNex::MiteroVehicle::bodyChassisWidth
        public bool setBodyChassisWidth(double bodyChassisWidth)
        {
            bool ret = Module1.MiteroVehicle_setBodyChassisWidth(UnmanagedObject, bodyChassisWidth);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            return ret;
        }

        /// <summary>
        /// Retrieves the time it takes a vhicle to go from the lowest to the highest steering angle.
        /// </summary>
        /// <returns>Returns the time in seconds.</returns>
        /// @see ZenvaNex::MiteroVehicle::lockToLockTime
        public double lockToLockTime()
        {
            double ret = Module1.MiteroVehicle_lockToLockTime(UnmanagedObject);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            return ret;
        }

        /// <summary>
        /// Sets the lock to lock time of the vehicle.
        /// @see ZenvaNex::MiteroVehicle::lockToLockTime
        /// </summary>
        /// <param name="lockToLockTime">The new lock to lock time for this vehicle in seconds</param>
        /// <returns>Returns true if operation succeeds, false otherwise.</returns>
        /// @see ZenvaNex::MiteroVehicle::setLockToLockTime
        public bool setLockToLockTime(double lockToLockTime)
        {
            bool ret = Module1.MiteroVehicle_setLockToLockTime(UnmanagedObject, lockToLockTime);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            return ret;
        }

        /// <summary>
        /// Returns the maximum front or rear steering angle of the vehicle.
        /// Ex: If the rear axle is fixed and the front wheels can turn upto 30 degs both left and right
        /// then the value of 30 degs is returned. The value is expressed in radians,
        /// and is always positive.
        /// </summary>
        /// <returns>Returns the maximum steering angle in radians.</returns>
        /// ZenvaNex::MiteroVehicle::maxSteeringAngle 
        public double maxSteeringAngle()
        {
            double ret = Module1.MiteroVehicle_maxSteeringAngle(UnmanagedObject);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            return ret;
        }

        /// <summary>
        /// Overrides the calculated maximum steering angle based on turning radius, lock to lock time,
        /// or sets the value of the maximum steering angle, in case eType is eUserAngle.
        /// </summary>
        /// <param name="value">
        /// The value of the radius of circle described by the middle of the rear axle(s), if eType is eTurningRadius,
        /// the time it takes for the vehicle to go from the lowest to the highest steering angle if eType is eLockToLockTime, or the
        /// value of the new maximum steering angle, if eType is eUserAngle.
        /// </param>
        /// <param name="eType">
        /// Type of value provided for the first parameter. 
        /// @see ZenvaNex::ECalculatedRadiusOrAngle::eTurningRadius
        /// @see ZenvaNex::ECalculatedRadiusOrAngle::eLockToLockTime
        /// @see ZenvaNex::ECalculatedRadiusOrAngle::eUserAngle
        /// </param>
        /// <returns>Returns true if set operation is successful, false otherwise.</returns>
        /// @see ZenvaNex::MiteroVehicle::overrideMaxSteeringAngle
        public bool overrideMaxSteeringAngle(double value,
            ECalculatedRadiusOrAngle eType)
        {
            bool ret = Module1.MiteroVehicle_overrideMaxSteeringAngle(UnmanagedObject, value,
                (ZenvaNex.ECalculatedRadiusOrAngle)eType);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            return ret;
        }

        /// <summary>
        /// Returns the parent vehicle, in case this object is part of a vehicle composition.
        /// </summary>
        /// <returns>Returns the parent managed object, if it exists, null otherwise.</returns>
        public MiteroVehicleMgd parentVehicle()
        {
            return m_parentVehicle;
        }

        /// <summary>
        /// Returns the child vehicle, in case this object is part of a vehicle composition.
        /// </summary>
        /// <returns>Returns child managed object, if it exists, null otherwise.</returns>
        public MiteroVehicleMgd childVehicle()
        {
            return m_childVehicle;
        }

        /// <summary>
        /// Sets the child vehicle managed object.
        /// </summary>
        /// <param name="childVehicle">
        /// Pointer to the child managed object.
        /// </param>
        /// <returns>Returns true if assignment was successful, false otherwise</returns>
        public bool setChildVehicle(MiteroVehicleMgd childVehicle)
        {
            // A null child is refused here, before the native call is made.
            if (childVehicle == null)
            {
                return false;
            }

            // Managed links are updated only when the native call succeeds, so the two sides stay
            // consistent. Both directions are set: this object to its child, and the child back to
            // this object.
            if (Module1.MiteroVehicle_setChildVehicle(UnmanagedObject, childVehicle.UnmanagedObject))
            {
                this.m_childVehicle = childVehicle;
                childVehicle.m_parentVehicle = this;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Removes the child vehicle managed object.
        /// </summary>
        /// <returns>
        /// Returns true if child vehicle removal was successful, false otherwise.
        /// </returns>
        public bool removeChildVehicle()
        {
            // Acts only when a managed child exists and the engine confirms the removal. If either
            // check fails, the links are left unchanged and false is returned.
            if (m_childVehicle != null && Module1.MiteroVehicle_removeChildVehicle(UnmanagedObject))
            {
                MiteroVehicleMgd oldChildVehicle = m_childVehicle;
                // When the removed child had a child of its own, that grandchild is linked
                // directly to this vehicle. Only the middle link is taken out, not the rest of the
                // chain. For example, A-B-C becomes A-C.
                if (oldChildVehicle.m_childVehicle != null)
                {
                    oldChildVehicle.m_parentVehicle = null;
                    // The removed child's Parent property is cleared as well as its parent-vehicle
                    // field, so no link back to this vehicle remains.
                    m_childVehicle.Parent = null;
                    m_childVehicle = oldChildVehicle.m_childVehicle;
                    m_childVehicle.m_parentVehicle = this;
                }
                else
                {
                    oldChildVehicle.m_parentVehicle = null;
                    m_childVehicle.Parent = null;
                    m_childVehicle = null;
                }
                return true;
            }

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            return false;
        }

        /// <summary>
        /// Removes all the child vehicles, specific for vehicle composition types of vehicles.
        /// </summary>
        /// <returns>
        /// Return the number of child vehicles removed.
        /// </returns>
        public int removeAllChildVehicles()
        {
            // The chain is walked from the tail towards this vehicle. Each removeChildVehicle call
            // then operates on a list that was captured before any change was made.
            List<MiteroVehicleMgd> miteroVehicles = vehicleComposition();
            int removed = 0;
            for (int i = miteroVehicles.Count - 1; i >= 0; i--)
            {
                if (miteroVehicles[i].removeChildVehicle())
                {
                    removed++;
                }
            }

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            return removed;
        }

        /// <summary>
        /// Returns the list of managed MiteroVehicle objects that constitute this vehicle.
        /// If this is not a composite vehicle, a list of one element is returned.
        /// </summary>
        /// <returns>
        /// Returns the @List containing the chain of composite vehicles that originate at this vehicle,
        /// including this object.
        /// </returns>
        public List<MiteroVehicleMgd> vehicleComposition()
        {
            // Follows only child links, so the list starts at this vehicle and never includes its
            // parents. It always holds at least one element.
            List<MiteroVehicleMgd> miteroVehicles = new List<MiteroVehicleMgd>();
            MiteroVehicleMgd nextChild = this;
            do
            {
                miteroVehicles.Add(nextChild);
                nextChild = nextChild.m_childVehicle;
            } while (nextChild != null);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            return miteroVehicles;
        }

        /// <summary>
        /// Returns true if this vehicle has both the front and rear steering mechanisms, in which cross-steering
        /// is performed.
        /// </summary>
        /// <returns>
        /// Returns true if this vehicle's steering type is ePowerSteer, false otherwise.
        /// </returns>
        public bool isReverseDriveApplicable()
        {
            bool ret = Module1.MiteroVehicle_isReverseDriveApplicable(UnmanagedObject);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            return ret;
        }

        /// <summary>
        /// Retrieves the visibility of this vehicle's sweptpath.
        /// </summary>
        /// <returns>Return the visibility of the vehicle.</returns>
        /// @see ZenvaNex::EDrawFlags
        /// @see ZenvaNex::MiteroVehicle::drawFlags
        public EDrawFlags drawFlags()
        {
            ZenvaNex.EDrawFlags ret = Module1.MiteroVehicle_drawFlags(UnmanagedObject);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            return (EDrawFlags)ret;
        }

        /// <summary>
        /// Changes the visibility of this vehicle's sweptpath based on EDrawFlags.
        /// </summary>
        /// <param name="visibility">The new visibility of this vehicle</param>
        /// <returns>Returns true if change was successful, false otherwise</returns>
        /// @see ZenvaNex::EDrawFlags
        /// @see ZenvaNex::MiteroVehicle::setDrawFlags
        public bool setDrawFlags(EDrawFlags visibility)
        {
            bool ret = Module1.MiteroVehicle_setDrawFlags(UnmanagedObject, (ZenvaNex.EDrawFlags)visibility);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            return ret;
        }

        /// <summary>
        /// Creates a deep copy of this vehicle.
        /// </summary>
        /// <returns>Returns a copy of this vehicle.</returns>
        public override MiteroVehicleMgd clone()
        {
            // The whole chain from this vehicle downward is copied. Any parent of this vehicle is
            // not copied.
            List<MiteroVehicleMgd> miteroVehicles = vehicleComposition();

            if(miteroVehicles.Count == 0)
            {
#pragma warning disable
                GC.KeepAlive(this);
#pragma warning restore
                return null;
            }

            // subClone copies one vehicle without its chain links. setChildVehicle then rebuilds
            // the links between the copies.
            MiteroVehicleMgd first = subClone();
            MiteroVehicleMgd iterator = first;
            for (int i = 1; i < miteroVehicles.Count; i++)
            {
                // When linking fails, the iterator stays put, and the next copy is offered to the
                // same parent.
                if (iterator.setChildVehicle(miteroVehicles[i].subClone()))
                {
                    iterator = iterator.m_childVehicle;
                }
            }

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            return first;
        }

        /// <summary>
        /// Clone a vehicle in a composition by copying all its members one by one.
        /// </summary>
        /// <returns>Returns a clone of this vehicle, but with no pointer to child vehicle or coupling.</returns>
        /// @see ZenvaNex::MiteroVehicle::subClone
        public MiteroVehicleMgd subClone()
        {
            // Each value is read from this object's native pointer and written to the new
            // vehicle's pointer. This is why KeepAlive alternates between this and vehicle.
            MiteroVehicleMgd vehicle = new MiteroVehicleMgd();

            vehicle.setName(name());
            vehicle.setDescription(description());
            vehicle.setCompositionName(compositionName());

            double wheelbase = Module1.MiteroVehicle_wheelbase(UnmanagedObject);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            Module1.MiteroVehicle_setWheelbase(vehicle.UnmanagedObject, wheelbase);

#pragma warning disable
            GC.KeepAlive(vehicle);
#pragma warning restore
            double width = Module1.MiteroVehicle_width(UnmanagedObject);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            Module1.MiteroVehicle_setWidth(vehicle.UnmanagedObject, width);

#pragma warning disable
            GC.KeepAlive(vehicle);
#pragma warning restore
            double frontOverhang = Module1.MiteroVehicle_frontOverhang(UnmanagedObject);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            Module1.MiteroVehicle_setFrontOverhang(vehicle.UnmanagedObject, frontOverhang);

#pragma warning disable
            GC.KeepAlive(vehicle);
#pragma warning restore
            double rearOverhang = Module1.MiteroVehicle_rearOverhang(UnmanagedObject);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            Module1.MiteroVehicle_setRearOverhang(vehicle.UnmanagedObject, rearOverhang);

#pragma warning disable
            GC.KeepAlive(vehicle);
#pragma warning restore
            double bodyMax = Module1.MiteroVehicle_bodyMaxHeight(UnmanagedObject);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            Module1.MiteroVehicle_setBodyMaxHeight(vehicle.UnmanagedObject, bodyMax);

#pragma warning disable
            GC.KeepAlive(vehicle);
#pragma warning restore
            double groundOffset = Module1.MiteroVehicle_bodyMinGroundOffset(UnmanagedObject);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            Module1.MiteroVehicle_setBodyMinGroundOffset(vehicle.UnmanagedObject, groundOffset);

#pragma warning disable
            GC.KeepAlive(vehicle);
#pragma warning restore
            double cabinLength = Module1.MiteroVehicle_bodyCabinLength(UnmanagedObject);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            Module1.MiteroVehicle_setBodyCabinLength(vehicle.UnmanagedObject, cabinLength);

#pragma warning disable
            GC.KeepAlive(vehicle);
#pragma warning restore
            double chassisWidth = Module1.MiteroVehicle_bodyChassisWidth(UnmanagedObject);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            Module1.MiteroVehicle_setBodyChassisWidth(vehicle.UnmanagedObject, chassisWidth);

#pragma warning disable
            GC.KeepAlive(vehicle);
#pragma warning restore
            double lockToLockTime = Module1.MiteroVehicle_lockToLockTime(UnmanagedObject);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            Module1.MiteroVehicle_setLockToLockTime(vehicle.UnmanagedObject, lockToLockTime);

#pragma warning disable
            GC.KeepAlive(vehicle);
#pragma warning restore
            // A new steering-limit object is built from the value and the type, so the copy does
            // not share the original's limit instance.
            vehicle.setSteeringLimit(new MiteroSteeringLimitMgd(steeringLimit().Value, steeringLimit().Type));

            // Each axle is cloned before it is added, so the copy shares no axle objects with the
            // original.
            for (int i = 0; i < m_frontAxels.axlesCount(); i++)
            {
                vehicle.m_frontAxels.addAxle(m_frontAxels.axleAt(i).clone());
            }

            for (int i = 0; i < m_rearAxels.axlesCount(); i++)
            {
                vehicle.m_rearAxels.addAxle(m_rearAxels.axleAt(i).clone());
            }

            // The couplings are copied into the wrappers that the new vehicle already owns. The
            // destination is the first argument and the source is the second.
            Module1.MiteroVehicle_couplingCopy(vehicle.m_frontCoupling.UnmanagedObject,
                m_frontCoupling.UnmanagedObject);
            Module1.MiteroVehicle_couplingCopy(vehicle.m_rearCoupling.UnmanagedObject,
                m_rearCoupling.UnmanagedObject);

            ZenvaNex.EDrawFlags visibility = (ZenvaNex.EDrawFlags)Module1.MiteroVehicle_drawFlags(UnmanagedObject);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            Module1.MiteroVehicle_setDrawFlags(vehicle.UnmanagedObject, visibility);

#pragma warning disable
            GC.KeepAlive(vehicle);
#pragma warning restore
            // Type and steering type are copied after the geometry.
            ZenvaNex.EVehicleType type = (ZenvaNex.EVehicleType)Module1.MiteroVehicle_type(UnmanagedObject);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            Module1.MiteroVehicle_setType(vehicle.UnmanagedObject, type);

#pragma warning disable
            GC.KeepAlive(vehicle);
#pragma warning restore
            ZenvaNex.ESteeringType steeringType = (ZenvaNex.ESteeringType)Module1.MiteroVehicle_steeringType(UnmanagedObject);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            Module1.MiteroVehicle_setSteeringType(vehicle.UnmanagedObject, steeringType);

#pragma warning disable
            GC.KeepAlive(vehicle);
#pragma warning restore
            // User-defined bodies are copied for both the vertical and the horizontal swept path.
            vehicle.setUserDefinedBody(ESweptPathType.eVerticalSweptPath,
                userDefinedBody(ESweptPathType.eVerticalSweptPath));

            vehicle.setUserDefinedBody(ESweptPathType.eHorizontalSweptPath,
                userDefinedBody(ESweptPathType.eHorizontalSweptPath));

            vehicle.setProfileBlockName(this.profileBlockName());

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            return vehicle;
        }

        /// <summary>
        /// Expensive operation for validating a vehicle, based on basic geometry properties.
        /// Example: front overhang must be smaller than wheelbase, or wheel track must be smaller than width.
        /// </summary>
        /// <returns>Returns the type of error found, if any.</returns>
        public EVehicleError validate()
        {
            ZenvaNex.EVehicleError ret = Module1.MiteroVehicle_validate(UnmanagedObject);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            return (EVehicleError)ret;
        }
        #endregion

        #region JSON Methods
        public override TellaVan.JsonMiteroObject jsonObject()
        {
            TellaVan.JsonMiteroVehicle jsonObject = new TellaVan.JsonMiteroVehicle();

            ulong id = Module1.MiteroVehicle_id(UnmanagedObject);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            jsonObject.Id = id;
            jsonObject.Name = name();
            jsonObject.CompositionName = compositionName();
            jsonObject.Description = description();

            double wheelbase = Module1.MiteroVehicle_wheelbase(UnmanagedObject);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            jsonObject.Wheelbase = wheelbase;

            double frontOverhang = Module1.MiteroVehicle_frontOverhang(UnmanagedObject);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            jsonObject.FrontOverhang = frontOverhang;

            double rearOverhang = Module1.MiteroVehicle_rearOverhang(UnmanagedObject);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            jsonObject.RearOverhang = rearOverhang;

            double width = Module1.MiteroVehicle_width(UnmanagedObject);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            jsonObject.Width = width;

            double bodyMaximumHeight = Module1.MiteroVehicle_bodyMaxHeight(UnmanagedObject);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            jsonObject.BodyMaxHeight = bodyMaximumHeight;

            double bodyOffset = Module1.MiteroVehicle_bodyMinGroundOffset(UnmanagedObject);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            jsonObject.BodyMinGroundOffset = bodyOffset;

            double lock2LockTime = Module1.MiteroVehicle_lockToLockTime(UnmanagedObject);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            jsonObject.LockToLockTime = lock2LockTime;

            jsonObject.VerticalBody = MiteroUtils.ToJsonPoint3d(userDefinedBody(ESweptPathType.eVerticalSweptPath));
            jsonObject.HorizontalBody = MiteroUtils.ToJsonPoint3d(userDefinedBody(ESweptPathType.eHorizontalSweptPath));

            // The JSON object receives a separate steering-limit instance, not the one held by
            // this vehicle.
            jsonObject.SteeringLimit = new MiteroSteeringLimitMgd(steeringLimit().Value, steeringLimit().Type);

            ZenvaNex.EDrawFlags drawFlags = Module1.MiteroVehicle_drawFlags(UnmanagedObject);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            jsonObject.DrawFlags = (uint)drawFlags;

            // Axles and couplings are written only when their wrappers exist, so the matching JSON
            // fields can be null.
            if (m_frontAxels != null)
                jsonObject.FrontAxles = (TellaVan.JsonMiteroAxles)m_frontAxels.jsonObject();
            if (m_rearAxels != null)
                jsonObject.RearAxles = (TellaVan.JsonMiteroAxles)m_rearAxels.jsonObject();
            if (m_frontCoupling != null)
                jsonObject.FrontCoupling = (TellaVan.JsonMiteroCoupling)m_frontCoupling.jsonObject();
            if (m_rearCoupling != null)
                jsonObject.RearCoupling = (TellaVan.JsonMiteroCoupling)m_rearCoupling.jsonObject();

            // A ChildId of 0 means there is no child. The child is referenced by id, not embedded,
            // so a chain must be restored by matching ids.
            if (m_childVehicle == null)
                jsonObject.ChildId = 0;
            else
            {
                MiteroVehicleMgd childVehicle = m_childVehicle;

                ulong childId = Module1.MiteroVehicle_id(childVehicle.UnmanagedObject);

#pragma warning disable
                GC.KeepAlive(childVehicle);
#pragma warning restore
                jsonObject.ChildId = childId;
            }

            double bodyCabinLength = Module1.MiteroVehicle_bodyCabinLength(UnmanagedObject);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            jsonObject.BodyCabinLength = bodyCabinLength;

            double bodyChassisWidth = Module1.MiteroVehicle_bodyChassisWidth(UnmanagedObject);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            jsonObject.BodyChassisWidth = bodyChassisWidth;

            ZenvaNex.ESteeringType steeringType = Module1.MiteroVehicle_steeringType(UnmanagedObject);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            jsonObject.SteeringType = (int)steeringType;

            ZenvaNex.EVehicleType vehicleType = Module1.MiteroVehicle_type(UnmanagedObject);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            jsonObject.VehicleType = (int)vehicleType;

            jsonObject.ProfileBlockName = profileBlockName();

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            return jsonObject;
        }

        public override bool fromJsonObject(TellaVan.JsonMiteroObject jsonObject)
        {
            Type jsonVehicleType = typeof(TellaVan.JsonMiteroVehicle);
            // Only an exact JsonMiteroVehicle is accepted. A derived JSON type also fails this
            // check, and false is returned with nothing changed.
            if (jsonObject.GetType() != jsonVehicleType)
            {
#pragma warning disable
                GC.KeepAlive(this);
#pragma warning restore
                return false;
            }

            TellaVan.JsonMiteroVehicle jsonVehicle = (TellaVan.JsonMiteroVehicle)jsonObject;

            ulong unmajorId = jsonVehicle.Id;
            // The id is overwritten with the stored one, so loading the same JSON into two
            // vehicles gives both the same id.
            Module1.MiteroVehicle_setId(UnmanagedObject, unmajorId);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            setName(jsonVehicle.Name);
            setCompositionName(jsonVehicle.CompositionName);
            setDescription(jsonVehicle.Description);

            double wheelbase = jsonVehicle.Wheelbase;
            Module1.MiteroVehicle_setWheelbase(UnmanagedObject, wheelbase);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            double frontOverhang = jsonVehicle.FrontOverhang;
            Module1.MiteroVehicle_setFrontOverhang(UnmanagedObject, frontOverhang);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            double rearOverhang = jsonVehicle.RearOverhang;
            Module1.MiteroVehicle_setRearOverhang(UnmanagedObject, rearOverhang);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            double width = jsonVehicle.Width;
            Module1.MiteroVehicle_setWidth(UnmanagedObject, width);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            double bodyMax = jsonVehicle.BodyMaxHeight;
            Module1.MiteroVehicle_setBodyMaxHeight(UnmanagedObject, bodyMax);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            double groundOffset = jsonVehicle.BodyMinGroundOffset;
            Module1.MiteroVehicle_setBodyMinGroundOffset(UnmanagedObject, groundOffset);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            double lockToLockTime = jsonVehicle.LockToLockTime;
            Module1.MiteroVehicle_setLockToLockTime(UnmanagedObject, lockToLockTime);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            setUserDefinedBody(ESweptPathType.eVerticalSweptPath, MiteroUtils.ToAcPoint3d(jsonVehicle.VerticalBody));
            setUserDefinedBody(ESweptPathType.eHorizontalSweptPath, MiteroUtils.ToAcPoint3d(jsonVehicle.HorizontalBody));

            setSteeringLimit(jsonVehicle.SteeringLimit);

            EDrawFlags drawFlags = (EDrawFlags)jsonVehicle.DrawFlags;
            Module1.MiteroVehicle_setDrawFlags(UnmanagedObject, (ZenvaNex.EDrawFlags)drawFlags);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            // A missing axle group in the JSON leaves the current axles unchanged, rather than
            // clearing them.
            if(jsonVehicle.FrontAxles != null)
                m_frontAxels.fromJsonObject(jsonVehicle.FrontAxles);
            if(jsonVehicle.RearAxles != null)
                m_rearAxels.fromJsonObject(jsonVehicle.RearAxles);
            // A missing coupling is not left as it was but disabled. The loaded vehicle therefore
            // never keeps a coupling that the JSON does not describe.
            if (jsonVehicle.FrontCoupling != null)
                m_frontCoupling.fromJsonObject(jsonVehicle.FrontCoupling);
            else
                m_frontCoupling.setIsEnabled(false);
            if (jsonVehicle.RearCoupling != null)
                m_rearCoupling.fromJsonObject(jsonVehicle.RearCoupling);
            else
                m_rearCoupling.setIsEnabled(false);

            double bodyCabinLength = jsonVehicle.BodyCabinLength;
            Module1.MiteroVehicle_setBodyCabinLength(UnmanagedObject, bodyCabinLength);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            double bodyChassisWidth = jsonVehicle.BodyChassisWidth;
            Module1.MiteroVehicle_setBodyChassisWidth(UnmanagedObject, bodyChassisWidth);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            ESteeringType steeringType = (ESteeringType)jsonVehicle.SteeringType;
            Module1.MiteroVehicle_setSteeringType(UnmanagedObject, (ZenvaNex.ESteeringType)steeringType);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            EVehicleType type = (EVehicleType)jsonVehicle.VehicleType;
            Module1.MiteroVehicle_setType(UnmanagedObject, (ZenvaNex.EVehicleType)type);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore
            // Child and parent links are not restored here. ChildId is read only by code outside
            // this method.
            setProfileBlockName(jsonVehicle.ProfileBlockName);

#pragma warning disable
            GC.KeepAlive(this);
#pragma warning restore

            return true;
        }
        #endregion
    }
}
