/*
 * Posts a license key, name and email as JSON to a fixed endpoint and turns the reply into a
 * WebActivationResult. A success status yields the key and id, any other status yields its code
 * and message, and any exception yields the default failed result.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace KeyLibrary
{
    public class WebActivator
    {
        private string Url { get; } = "https://belrovel.example/api/v1/activatedKeys";

#pragma warning disable IDE1006
        // ReSharper disable InconsistentNaming
        private class SuccessJson
        {
            /// <summary>
            /// Property names match the reply's JSON fields so Json.NET can bind them by name.
            /// </summary>
            public string activatedKey { get; set; }
            public string activationId { get; set; }
        }

        private class ErrorJson
        {
            public string errorMsg { get; set; }
        }
        // ReSharper restore InconsistentNaming
#pragma warning restore IDE1006

        public virtual async Task<WebActivationResult> Activate(string licenseKey, string name, string email)
        {
            using ( HttpClient client = new HttpClient() )
            {
                // Null arguments are sent as empty strings, and JsonConvert.ToString quotes and
                // escapes each value.
                StringContent content = new StringContent(
                    "{\"licenseKey\": " + JsonConvert.ToString(licenseKey ?? string.Empty) +
                    ", \"name\": " + JsonConvert.ToString(name ?? string.Empty) +
                    ", \"email\": " + JsonConvert.ToString(email ?? string.Empty) + ", \"source\": \"app\"}",
                    Encoding.UTF8,
                    "application/json"
                );
                try
                {
                    HttpResponseMessage response = await client.PostAsync(Url, content);
                    string responseContent = await response.Content.ReadAsStringAsync();

                    if ( response.IsSuccessStatusCode )
                    {
                        // happy path -- valid activatedKey
                        var resultObj = JsonConvert.DeserializeObject<SuccessJson>(responseContent);
                        return new WebActivationResult(resultObj.activatedKey,
                                                       resultObj.activationId);
                    }

                    // This block will trap on an unexpected input -- it's better to fail
                    // fast so we are aware of the problem and can fix ASAP
                    var errResultObj = JsonConvert.DeserializeObject<ErrorJson>(responseContent); // optimistic here
                    // The status cast gives the numeric HTTP code, so a 404 reply becomes
                    // ErrorCode 404; a missing errorMsg makes the constructor throw, which is
                    // caught below.
                    return new WebActivationResult((int)response.StatusCode, errResultObj.errorMsg);
                }
                catch ( Exception )
                {
                    // Network errors, unparsable or empty bodies and rejected constructor
                    // arguments all land here, leaving RequestCompleted false.
                    return new WebActivationResult();
                }
            }
        }
    }
}
