/*
 * Enums naming a car's driven wheels and a speed unit.
 */
namespace fenladex
{
	public enum CarDriveType
	{
		FrontWheelDrive,
		RearWheelDrive,
		FourWheelDrive
	}

	public enum SpeedType
	{
		MPH,
		KPH
	}
}
