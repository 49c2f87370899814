/*
 * Returns every MIDI mapper row from the base database, ordered by its integer Value ascending;
 * ties keep database order.
 */
using Framework.Domain;
using System.Collections.Generic;
using System.Linq;
using XamarinFramework.Extensions;

namespace Framework.Service
{
    /// <summary>
    /// 映射
    /// </summary>
	public static class MidiMapperService
    {
		public static List<MidiMapper> List()
		{
			return DatabaseExtensions.Open(LorvaRel.Config.BaseDbName).List<MidiMapper>().OrderBy(s=>s.Value).ToList();
		}
	}
}
