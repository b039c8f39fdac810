/*
 * Declares the configuration lists a data source exposes as read-only properties, plus a general
 * load, a separate pidgroup load and save methods named after the lists.
 */
using static SharedObjects.Misc.XmlClass;
using System.Collections.Generic;

namespace SharedObjects.DataMgmt
{
	/// <summary>
	/// Editable configuration lists; each save method persists one list.
	/// </summary>
	public interface IDataSource
	{
		IList<commspeed> commspeeds { get; }
		IList<vehicle> vehicles { get; }
		IList<modeitem> modes { get; }
		IList<pidgroup> pidgroups { get; }
		/// <summary>
		/// Unlike most lists here, restrictedPidgroups has no save method of its own in this
		/// interface.
		/// </summary>
		IList<pidgroup> restrictedPidgroups { get; }
		IList<unititem> units { get; }
		IList<parameteritem> parameters { get; }
		IList<icon> icons { get; }
		IList<filter> filters { get; }
		IList<gaugeitem> gauges { get; }
		IList<telltaleitem> telltales { get; }
		void load();
		void loadPidgroups();
		void saveCommspeeds();
		void saveVehicles();
		void saveUnits();
		void saveParameters();
		void saveModes();
		void savePidgroups();
		void saveIcons();
		void saveFilters();
		void saveGauges();
		void saveTelltales();
	}
}
