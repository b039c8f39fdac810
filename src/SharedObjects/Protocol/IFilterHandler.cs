/*
 * Tracks message filters on a channel as IFilterItem entries, with logger presets and stopping by
 * msgId.
 */
using SharedObjects.Api;
using System.Collections.Generic;

namespace SharedObjects.Protocol
{
	public interface IFilterHandler
	{
		ICollection<IFilterItem> filters { get; }
		void removeAllFilters();
		void setDefaultLoggerFilter();
		bool setISO15765LoggerFilter(uint filterType, Protocols protocol, uint mask, uint pattern, uint flow, int datasize);
		void setRawLoggerFilter();
		bool stopFilter(int msgId);
	}
}
