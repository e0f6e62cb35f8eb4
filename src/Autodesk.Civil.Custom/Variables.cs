/*
 * Declares internal enums that each name a fixed set of choices: linear and angular units,
 * coordinate order, angle station order, distance and vertical data type, and adjustment
 * dimension.
 */
namespace Autodesk.Civil.Custom
{
    internal enum StarNetLinearUnit
    {
        /// <summary>
        /// FeetUS is zero, so it is the default value of a field of this enum type.
        /// </summary>
        FeetUS,
        FeetInt,
        Meters
    }

    internal enum StarNetAngularUnit
    {
        DMS,
        GONS
    }

    internal enum StarNetCoordinateOrder
    {
        NorthEast,
        EastNorth
    }

    internal enum StarNetAngleDataStationOrder
    {
        AtFromTo,
        FromAtTo
    }

    internal enum StarNetDistVertDataType
    {
        SlopeDistZenith,
        HorizDistElevDiff,
    }

    internal enum StarNetAdjustmentType
    {
        TwoD,
        ThreeD
    }
}
