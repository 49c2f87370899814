/*
 * Loads every chord row from the base database and returns them ordered by Sort, ascending.
 */
using Framework.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using XamarinFramework.Extensions;

namespace Framework.Service
{
    /// <summary>
    /// 和弦
    /// </summary>
	public static class ChordMapperService
    {
		public static List<ChordMapper> List()
		{
			// LINQ OrderBy is stable, so chords sharing a Sort value keep database order.
			return DatabaseExtensions.Open(LorvaRel.Config.BaseDbName).List<ChordMapper>().OrderBy(s=> s.Sort).ToList();
		}
	}
}
