/*
 * Returns every scale row from the base database, ordered by Sort and then by Name among rows
 * sharing a Sort value.
 */
using Framework.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using XamarinFramework.Extensions;

namespace Framework.Service
{
    /// <summary>
    /// 和弦系列
    /// </summary>
	public static class ScaleMapperService
	{
		public static List<ScaleMapper> List()
		{
			return DatabaseExtensions.Open(LorvaRel.Config.BaseDbName).List<ScaleMapper>().OrderBy(s => s.Sort).ThenBy(s => s.Name).ToList();
		}
	}
}
