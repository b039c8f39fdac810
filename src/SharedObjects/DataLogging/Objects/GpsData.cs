/*
 * Builds a position reading from NMEA-style text fields: ddmm.mmmm latitude, dddmm.mmmm longitude,
 * ddMMyy date, HHmmss time and speed in knots. Every number goes through safeParse, so a bad or
 * missing number becomes 0 instead of throwing, and a bad date becomes DateTime.MinValue. Dilution
 * and altitude stay 0 until addGGA is called.
 */
using System;
using System.Globalization;

namespace SharedObjects.DataLogging.Objects
{
	public class GpsData
	{
		public DateTime dateTime { get; private set; }
		public double lat { get; private set; }
		public double lon { get; private set; }
		public double speedKph { get; private set; }
		public double speedMph { get; private set; }
		public double heading { get; private set; }
		public double dilution { get; private set; }
		public double altitude { get; private set; }

		public GpsData(String time, String date, String lat, String latNS, String lon, String lonWE, String speedKnots, String heading)
		{
			String dateTimeStr = date + " " + time;
			dateTime = parseDateTime(dateTimeStr);

			// Two degree digits, then minutes: "4807.038" gives 48 + 7.038 / 60 ≈ 48.1173;
			// longitude below uses three degree digits.
			double latDegrees = lat.Length >= 2 ? safeParse(lat.Substring(0, 2)) + safeParse(lat.Substring(2)) / 60.0 : 0.0;
			double lonDegrees = lon.Length >= 3 ? safeParse(lon.Substring(0, 3)) + safeParse(lon.Substring(3)) / 60.0 : 0.0;
			// Any value other than exactly "N" (or "E" below) is taken as south (or west) and
			// negates the degrees.
			if (latNS == "N")
			{
				this.lat = latDegrees;
			}
			else
			{
				this.lat = -latDegrees;
			}
			if (lonWE == "E")
			{
				this.lon = lonDegrees;
			}
			else
			{
				this.lon = -lonDegrees;
			}
			// 10 knots gives 18.52 km/h, and 18.52 / 1.609344 ≈ 11.51 mph.
			speedKph = 1.852 * safeParse(speedKnots);
			speedMph = speedKph / 1.609344;
			this.heading = safeParse(heading);

			dilution = 0.0;
			altitude = 0.0;
		}

		public void addGGA(String dilution, String altitude, String altitudeUnit)
		{
			this.dilution = safeParse(dilution);
			this.altitude = safeParse(altitude);
		}

		private static DateTime parseDateTime(String dateTimeStr)
		{
			DateTime d1 = DateTime.MinValue;
			try
			{
				// Inserts "20" before the two-digit year so the text fits ddMMyyyy HHmmss; only
				// nine characters after day and month are kept, dropping any fractional seconds.
				dateTimeStr = dateTimeStr.Substring(0, 4) + "20" + dateTimeStr.Substring(4, 9);
				d1 = DateTime.ParseExact(dateTimeStr, "ddMMyyyy HHmmss", CultureInfo.InvariantCulture);
			}
			catch (Exception)
			{
			}
			return d1;
		}

		private static double safeParse(String value)
		{
			double num = 0.0;
			try
			{
				num = Convert.ToDouble(value, CultureInfo.InvariantCulture);
			}
			catch (Exception)
			{
			}
			return num;
		}
	}
}
