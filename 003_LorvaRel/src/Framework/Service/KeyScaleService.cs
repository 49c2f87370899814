/*
 * Returns every key scale row from the base database, with no sorting applied to the result.
 */
using Framework.Domain;
using System.Collections.Generic;
using XamarinFramework.Extensions;

namespace Framework.Service
{
    /// <summary>
    /// 音调
    /// </summary>
	public static class KeyScaleService
	{
		public static List<KeyScale> List()
		{
			return DatabaseExtensions.Open(LorvaRel.Config.BaseDbName).List<KeyScale>();
		}
	}
}
