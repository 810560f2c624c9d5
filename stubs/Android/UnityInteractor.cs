// Stand-in for the Java side's IxvaTra.Util.UnityInteractor: answers the game's requests through
// UnitySendMessage("AndroidReceiver", "Receive", InteractionData JSON); a platform login signs
// STANDIN_USER in through the server stand-in's login_by_open (on a background thread, logging
// to standard error as the device's own log would).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Java.com.unity3d.player;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Java.IxvaTra.Util
{
    public class UnityInteractor
    {
        const string TypeHead = "InteractionType_";
        static readonly HttpClient Client = new HttpClient();
        static string appKey;

        public static void Recept(string json)
        {
            Debug.Log("UnityInteractor.Recept " + json);
            var data = JObject.Parse(json);
            var type = (string)data["Type"];
            var contents = JObject.Parse((string)data["Contents"] ?? "{}");
            if (type == TypeHead + "Request_Initialize")
            {
                appKey = (string)contents["AppKey"];
                Answer("Response_Initialize", new JObject { ["Code"] = 0, ["ContainVirtualKeyboard"] = false });
            }
            else if (type == TypeHead + "Request_PlatformLogin")
            {
                var platform = (string)contents["Platform"];
                Task.Run(() => Login(platform));
            }
            else if (type == TypeHead + "Request_Share")
            {
                Answer("Response_Share", new JObject { ["Code"] = 0 });
            }
        }

        static void Login(string platform)
        {
            var user = Environment.GetEnvironmentVariable("STANDIN_USER");
            var head = Environment.GetEnvironmentVariable("APPCONFIG_WEBURL_HEAD");
            var answer = new JObject { ["Code"] = 10001, ["Platform"] = platform, ["UserId"] = "", ["Token"] = "", ["NickName"] = "", ["Head"] = "" };
            try
            {
                if (string.IsNullOrEmpty(user))
                {
                    throw new InvalidOperationException("STANDIN_USER is not set");
                }
                var form = new FormUrlEncodedContent(new Dictionary<string, string> { { "appKey", appKey }, { "openId", user }, { "from", platform } });
                using (var response = Client.PostAsync(head + "/api/v1/user/login_by_open", form).Result)
                {
                    var text = response.Content.ReadAsStringAsync().Result;
                    Console.Error.WriteLine("UnityInteractor login_by_open " + (int)response.StatusCode + " " + text);
                    var result = JObject.Parse(text);
                    if (response.IsSuccessStatusCode && (long)result["status"] == 0)
                    {
                        answer["Code"] = 0;
                        answer["UserId"] = (string)result["userId"];
                        answer["Token"] = (string)result["token"];
                        answer["NickName"] = user;
                        answer["Head"] = head + "/avatar/" + user + ".png";
                    }
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("UnityInteractor login_by_open failed: " + (e is AggregateException ? e.InnerException : e).Message);
            }
            Answer("Response_PlatformLogin", answer);
        }

        static void Answer(string type, JObject contents)
        {
            var data = new JObject { ["Type"] = TypeHead + type, ["Contents"] = contents.ToString(Formatting.None) };
            UnityPlayer.UnitySendMessage("AndroidReceiver", "Receive", data.ToString(Formatting.None));
        }
    }
}
