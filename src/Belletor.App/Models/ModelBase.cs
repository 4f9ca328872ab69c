/*
 * Performs the authenticated JSON calls that the endpoint classes build on. Each method sends one
 * GET, POST, PUT or DELETE to Settings.ApiUri plus the controller name, with query parameters
 * taken from a dictionary, and returns the server's RootObject<T>. Every call creates and disposes
 * its own HttpClient carrying the bearer token from Settings.Token, so a login must have stored
 * that token first. Non-success statuses and network exceptions become a RootObject with Error set
 * and a message from AppResources or from the exception.
 */
using Belletor.App.Entities;
using Belletor.App.Resources;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Belletor.App.Models
{
    public class ModelBase<T>
    {
        public string ApiControllerName { get; }
        /// <summary>
        /// Upper limit in bytes for a buffered response body, 256000 by default. A larger body
        /// makes the HttpClient call throw, and that returns as an error carrying the exception
        /// message.
        /// </summary>
        public long MaxResponseContentBufferSize { get; }

        /// <summary>
        /// Each instance is bound to one controller name, and the endpoint classes create a fresh
        /// instance per call.
        /// </summary>
        public ModelBase(string apiControllerName, long maxResponseContentBufferSize = 256000)
        {
            ApiControllerName = apiControllerName;
            MaxResponseContentBufferSize = maxResponseContentBufferSize;
        }

        /// <summary>
        /// Returns the deserialized body only when the status is successful and the body is not
        /// null; every other outcome yields GenericError. parameters must not be null, because a
        /// null dictionary throws inside the try and comes back as an error with the exception
        /// message.
        /// </summary>
        public async Task<RootObject<T>> GetAsync(Dictionary<string, object> parameters)
        {
            var res = new RootObject<T>();
            using var httpClient = new HttpClient
            {
                MaxResponseContentBufferSize = this.MaxResponseContentBufferSize
            };

            // Settings.Token is read at call time, so the request uses whatever token the last
            // login stored.
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.Token);
            // Accept-Language carries the current UI culture's two-letter code, for example es for
            // a Spanish culture.
            httpClient.DefaultRequestHeaders.AcceptLanguage.Add(
                new StringWithQualityHeaderValue(Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));

            try
            {
                // Pairs are joined using each value's default string form. For example, page 0 and
                // pageSize 20 give page=0&pageSize=20, and a bool gives True or False.
                var queryString = string.Join("&", parameters.Select(kvp => $"{kvp.Key}={kvp.Value}"));
                // An empty dictionary gives an empty string, so the URI is the controller alone
                // with no question mark. The controller name is appended straight to
                // Settings.ApiUri, so ApiUri must already end with a slash.
                var uri = string.IsNullOrWhiteSpace(queryString)
                ? new Uri(Settings.ApiUri + ApiControllerName)
                : new Uri(Settings.ApiUri + ApiControllerName + "?" + queryString);

                // ConfigureAwait(false) lets the rest of the method resume off the caller's
                // synchronization context.
                var response = await httpClient.GetAsync(uri).ConfigureAwait(false);

                if (response.IsSuccessStatusCode)
                {
                    // Dates in the response are converted to local time.
                    var jsonSettings = new JsonSerializerSettings
                    {
                        DateTimeZoneHandling = DateTimeZoneHandling.Local
                    };

                    var json = JsonConvert.DeserializeObject<RootObject<T>>(await response.Content.ReadAsStringAsync(), jsonSettings);

                    if (json != null)
                    {
                        return json;
                    }
                }
                // Reached both for a non-success status and for a successful response whose body
                // deserialized to null.
                res.Error = true;
                res.ErrorDescription = AppResources.GenericError;
            }
            catch (Exception ex)
            {
                res.Error = true;
                // Uses the same network check as LoginModel: either status name found anywhere in
                // the exception text maps to the ConnectFailure resource.
                res.ErrorDescription = ex.ToString().Contains("ConnectFailure") || ex.ToString().Contains("NameResolutionFailure")
                    ? AppResources.ConnectFailure
                    : ex.Message;
            }

            return res;
        }

        /// <summary>
        /// Serializes data as the JSON body and can also send query parameters. A null data object
        /// serializes to the JSON literal null, which lets callers post with parameters only. A
        /// non-success status yields GuardadoError, and on success the deserialized body replaces
        /// the result as-is.
        /// </summary>
        public async Task<RootObject<T>> PostAsync(object data, Dictionary<string, object> parameters = null)
        {
            var res = new RootObject<T>();
            using var httpClient = new HttpClient
            {
                MaxResponseContentBufferSize = this.MaxResponseContentBufferSize
            };

            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.Token);
            httpClient.DefaultRequestHeaders.AcceptLanguage.Add(
                new StringWithQualityHeaderValue(Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));

            var jsonSettings = new JsonSerializerSettings()
            {
                DateTimeZoneHandling = DateTimeZoneHandling.Local
            };

            // Serialization runs before the try block, so an exception here reaches the caller
            // instead of becoming an error result. The JSON is indented, and dates are handled as
            // local time.
            var jsonReq = JsonConvert.SerializeObject(data, Formatting.Indented, jsonSettings);

            try
            {
                // parameters is optional here, and null skips the query string entirely.
                var queryString = parameters == null ? string.Empty : string.Join("&", parameters.Select(kvp => $"{kvp.Key}={kvp.Value}"));
                var uri = string.IsNullOrWhiteSpace(queryString)
                    ? new Uri(Settings.ApiUri + ApiControllerName)
                    : new Uri(Settings.ApiUri + ApiControllerName + "?" + queryString);

                var stringContent = new StringContent(jsonReq, Encoding.UTF8, "application/json");
                var response = await httpClient
                    .PostAsync(uri, stringContent);

                if (response.IsSuccessStatusCode)
                {
                    res = JsonConvert.DeserializeObject<RootObject<T>>(await response.Content.ReadAsStringAsync());
                }
                else
                {
                    res.Error = true;
                    res.ErrorDescription = AppResources.GuardadoError;
                }
            }
            catch (Exception ex)
            {
                res.Error = true;
                res.ErrorDescription = ex.ToString().Contains("ConnectFailure") || ex.ToString().Contains("NameResolutionFailure")
                    ? AppResources.ConnectFailure
                    : ex.Message;
            }

            return res;
        }

        /// <summary>
        /// Follows the same flow as PostAsync, but sends an HTTP PUT.
        /// </summary>
        public async Task<RootObject<T>> PutAsync(object data, Dictionary<string, object> parameters = null)
        {
            var res = new RootObject<T>();
            using var httpClient = new HttpClient
            {
                MaxResponseContentBufferSize = this.MaxResponseContentBufferSize
            };

            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.Token);
            httpClient.DefaultRequestHeaders.AcceptLanguage.Add(
                new StringWithQualityHeaderValue(Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));

            // Unlike PostAsync, the body is serialized with default settings: no indentation and
            // no local date handling.
            var jsonReq = JsonConvert.SerializeObject(data);

            try
            {
                var queryString = parameters == null ? string.Empty : string.Join("&", parameters.Select(kvp => $"{kvp.Key}={kvp.Value}"));
                var uri = string.IsNullOrWhiteSpace(queryString)
                    ? new Uri(Settings.ApiUri + ApiControllerName)
                    : new Uri(Settings.ApiUri + ApiControllerName + "?" + queryString);

                var stringContent = new StringContent(jsonReq, Encoding.UTF8, "application/json");
                var response = await httpClient
                    .PutAsync(uri, stringContent);

                if (response.IsSuccessStatusCode)
                {
                    res = JsonConvert.DeserializeObject<RootObject<T>>(await response.Content.ReadAsStringAsync());
                }
                else
                {
                    res.Error = true;
                    res.ErrorDescription = AppResources.GuardadoError;
                }
            }
            catch (Exception ex)
            {
                res.Error = true;
                res.ErrorDescription = ex.ToString().Contains("ConnectFailure") || ex.ToString().Contains("NameResolutionFailure")
                    ? AppResources.ConnectFailure
                    : ex.Message;
            }

            return res;
        }

        /// <summary>
        /// Follows the same flow as GetAsync with an HTTP DELETE. Both a non-success status and a
        /// null body are reported with GuardadoError, and a null dictionary fails the same way as
        /// in GetAsync.
        /// </summary>
        public async Task<RootObject<T>> DeleteAsync(Dictionary<string, object> parameters)
        {
            var res = new RootObject<T>();
            using var httpClient = new HttpClient
            {
                MaxResponseContentBufferSize = this.MaxResponseContentBufferSize
            };

            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.Token);
            httpClient.DefaultRequestHeaders.AcceptLanguage.Add(
                new StringWithQualityHeaderValue(Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));

            try
            {
                var queryString = string.Join("&", parameters.Select(kvp => $"{kvp.Key}={kvp.Value}"));
                var uri = string.IsNullOrWhiteSpace(queryString)
                    ? new Uri(Settings.ApiUri + ApiControllerName)
                    : new Uri(Settings.ApiUri + ApiControllerName + "?" + queryString);

                var response = await httpClient.DeleteAsync(uri).ConfigureAwait(false);

                if (response.IsSuccessStatusCode)
                {
                    var json = JsonConvert.DeserializeObject<RootObject<T>>(await response.Content.ReadAsStringAsync());

                    if (json != null)
                    {
                        return json;
                    }
                }
                res.Error = true;
                res.ErrorDescription = AppResources.GuardadoError;
            }
            catch (Exception ex)
            {
                res.Error = true;
                res.ErrorDescription = ex.ToString().Contains("ConnectFailure") || ex.ToString().Contains("NameResolutionFailure")
                    ? AppResources.ConnectFailure
                    : ex.Message;
            }

            return res;
        }
    }
}
