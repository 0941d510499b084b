/*
 * Judges the JSON description of a scene service, or of one of its layers, and returns true when
 * it is invalid. Before the normal parsing, it looks for an error object in the text and, if one
 * parses, reports invalid and logs its message. Otherwise the response is valid when it parses as
 * a layer with an Id of 0 or more, or as a scene service listing layers. Any other response has
 * its error message logged and counts as invalid.
 */
using log4net;
using Newtonsoft.Json;
using gardaNix.PortalGenius.ArcGIS.Domain;
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius.Library;

namespace gardaNix.PortalGenius.Content.Analysis.ServiceAvailabilityValidators
{
    internal class SceneServiceValidator : EsriUrlValidatorBase
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public SceneServiceValidator(string token, int webclientTimeOut = 5000) : base(token, webclientTimeOut)
        {
        }

        protected override bool CheckResponse(string responseMessage)
        {
            log.Debug(responseMessage);
            if (String.IsNullOrEmpty(responseMessage))
            {
                log.Error("response message is null");
                return true;
            }


            // The match is exact and unspaced, so an error written as "error": { "code" skips this
            // block and is judged by the checks below.
            if (responseMessage.Contains($"\"error\":{{\"code\":"))
            {

                try
                {
                    var jsonError = JsonConvert.DeserializeObject<ErrorJsonResponse>(responseMessage);
                    // If the error object parses, the response is rejected at once with the
                    // error's message logged.
                    if (jsonError?.Error!=null)
                    {
                        log.Error(jsonError.Error.Message ?? "");
                        return true;
                    }
                }
                catch (Exception e)
                {
                    log.Exception(e);
                    log.Error("error in JSON: " + responseMessage);
                }

            }

            SceneService sceneService;
            Layer layer;
            ContentJson cj;

            try
            {
                // Parsed twice so that either a service root or a single layer can prove validity.
                sceneService = JsonConvert.DeserializeObject<SceneService>(responseMessage);
                layer = JsonConvert.DeserializeObject<Layer>(responseMessage);
            }
            catch (Exception e)
            {
                log.Exception(e);
                log.Error(responseMessage);
                return true;
            }

            // A layer response is accepted on its Id alone.
            if (layer.Id > -1)
            {
                return false;
            }

            if (sceneService.Layers.Count > 0)
            {
                return false;
            }


            // The message is non-empty at this point, so it stays as it is.
            responseMessage = GetResponseMessageForErrorLogging(responseMessage);


            try
            {
                cj = JsonConvert.DeserializeObject<ContentJson>(responseMessage);
            }
            catch (Exception e)
            {
                log.Exception(e);
                log.Error(responseMessage);
                return true;
            }

            // Used only for the warning; any response reaching this point is invalid.
            var message = cj?.GetErrorMessage();

            if (message != null)
            {
                log.Warn($"{message}");
            }
            log.Error(responseMessage);
            return true;
        }

        protected override string CreateUrl(DatabaseItem service)
        {
            return $"{service.ServiceUrl}?f=json";
        }
    }
}
