using System;

/// <summary>
/// Sunrise and sunset by NOAA's general solar position equations. Longitude counts degrees west of
/// Greenwich, as the callers' default of 77.0367 for Washington DC shows, and latitude degrees
/// north. Times are local, in the zone of whole hours nearest the longitude, plus an hour when
/// daylight saving is on.
/// </summary>
public class SunCalculator
{
	const double ZenithDegrees = 90.833;

	private double longitude;
	private double latitude;
	private bool isDaylightSaving;

	public SunCalculator(double longitude, double latitude, bool isDaylightSaving)
	{
		this.longitude = longitude;
		this.latitude = latitude;
		this.isDaylightSaving = isDaylightSaving;
	}

	public DateTime CalculateSunRise(DateTime date)
	{
		return Calculate(date, -1.0);
	}

	public DateTime CalculateSunSet(DateTime date)
	{
		return Calculate(date, 1.0);
	}

	private DateTime Calculate(DateTime date, double side)
	{
		double gamma = 2.0 * Math.PI / (DateTime.IsLeapYear(date.Year) ? 366.0 : 365.0) * (date.DayOfYear - 1);
		double equationOfTime = 229.18 * (0.000075 + 0.001868 * Math.Cos(gamma) - 0.032077 * Math.Sin(gamma)
			- 0.014615 * Math.Cos(2.0 * gamma) - 0.040849 * Math.Sin(2.0 * gamma));
		double declination = 0.006918 - 0.399912 * Math.Cos(gamma) + 0.070257 * Math.Sin(gamma)
			- 0.006758 * Math.Cos(2.0 * gamma) + 0.000907 * Math.Sin(2.0 * gamma)
			- 0.002697 * Math.Cos(3.0 * gamma) + 0.00148 * Math.Sin(3.0 * gamma);

		double lat = latitude * Math.PI / 180.0;
		double cosHourAngle = Math.Cos(ZenithDegrees * Math.PI / 180.0) / (Math.Cos(lat) * Math.Cos(declination))
			- Math.Tan(lat) * Math.Tan(declination);
		// Inside the polar circles the sun can stay above or below the horizon all day; the clamp
		// then puts both events at noon or twelve hours apart.
		double hourAngle = Math.Acos(Math.Max(-1.0, Math.Min(1.0, cosHourAngle))) * 180.0 / Math.PI;

		double utcMinutes = 720.0 + 4.0 * (longitude + side * hourAngle) - equationOfTime;
		double zoneHours = -Math.Round(longitude / 15.0) + (isDaylightSaving ? 1.0 : 0.0);

		return date.Date.AddMinutes(utcMinutes + zoneHours * 60.0);
	}
}
