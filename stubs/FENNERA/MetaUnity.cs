// Stand-in for the maker's iOS native bridge (FENNERA.MetaUnity, MetaType, AdType): there is no iOS here; each call is recorded
// in Calls as (code, parameter), and no ads are ever available.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace FENNERA
{
    public enum MetaType
    {
        mt_show_banner,
        mt_hide_banner,
        mt_show_inter,
        mt_show_inter_page,
        mt_show_reward,
        mt_hide_native,
        mt_event_level_start,
        mt_event_level_win,
        mt_event_level_fail,
        mt_event_resource_add,
        mt_event_resource_cost,
        mt_event_player_level,
        mt_event_count,
        mt_iap_restore,
        mt_fb_login,
        mt_fb_logout,
        mt_fb_auto_login,
    }

    public enum AdType
    {
        Banner,
    }

    public class MetaUnity
    {
        private static MetaUnity instance;

        static MetaUnity()
        {
            Engine.Resetting += () => instance = null;
        }

        public static MetaUnity GetInstance()
        {
            if (instance == null)
            {
                instance = new MetaUnity();
            }
            return instance;
        }

        // Each call the game made, as (code, parameter).
        public readonly List<KeyValuePair<int, string>> Calls = new List<KeyValuePair<int, string>>();

        public void invokeMeta(int code, string param)
        {
            Calls.Add(new KeyValuePair<int, string>(code, param));
        }

        public void invokeMeta(MetaType type, string param)
        {
            invokeMeta((int)type, param);
        }

        public bool IfHasAds(AdType type)
        {
            return false;
        }

        // A JSON object made of key, value, key, value...
        public static string JsonStr(params object[] keysAndValues)
        {
            JObject json = new JObject();
            for (int i = 0; i + 1 < keysAndValues.Length; i += 2)
            {
                json[keysAndValues[i].ToString()] = keysAndValues[i + 1] == null ? JValue.CreateNull() : JToken.FromObject(keysAndValues[i + 1]);
            }
            return json.ToString(Newtonsoft.Json.Formatting.None);
        }
    }
}
