/*
 * Returns every tuning row from the base database, ordered by Sort, then by Name where Sort values
 * are equal.
 */
using Framework.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using XamarinFramework.Extensions;

namespace Framework.Service
{
    /// <summary>
    /// 调音
    /// </summary>
	public static class TuningMapperService
	{
		public static List<TuningMapper> List()
		{
			return DatabaseExtensions.Open(LorvaRel.Config.BaseDbName).List<TuningMapper>().OrderBy(s=> s.Sort).ThenBy(s=> s.Name).ToList();
		}
	}
}
