/*
 * Each new API model stamps its own timestamp, version and random token, plus a signature computed
 * over them.
 */
using Framework.Extensions;
using Framework.Models;
using System;

namespace Evderix.Shared.HttpModels
{
    public class ModelBase<T> : ApiModelBase<T>
    {
        string key = "YOUR_API_SIGN_KEY";
        public ModelBase()
        {
            Ticket = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            Version = "1.0";
            Token = Guid.NewGuid().ToString();
            // The parts are joined without separators in the order ticket, version, token, key.
            Sign = $"{Ticket}{Version}{Token}{key}".ToMD5();
        }

    }
}
