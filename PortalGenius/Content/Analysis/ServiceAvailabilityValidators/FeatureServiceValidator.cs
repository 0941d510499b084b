/*
 * Judges the JSON description of a feature service, or of one of its layers, and returns true when
 * it is invalid. The response counts as valid if it parses as a layer with an Id of 0 or more, or
 * as a service that lists layers or tables. Every other response is parsed for an error message,
 * logged, and reported invalid. The request URL is the item's service URL with "?f=json".
 */
using log4net;
using Newtonsoft.Json;
using gardaNix.PortalGenius.ArcGIS.Domain;
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius.Library;

namespace gardaNix.PortalGenius.Content.Analysis.ServiceAvailabilityValidators
{
    internal class FeatureServiceValidator : EsriUrlValidatorBase
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public FeatureServiceValidator(string token, int webclientTimeOut = 5000) : base(token, webclientTimeOut)
        {
        }

        protected override bool CheckResponse(string responseMessage)
        {
            log.Debug(responseMessage);
            // An empty body cannot be judged, so it counts as broken.
            if (String.IsNullOrEmpty(responseMessage))
            {
                log.Error("response message is null");
                return true;
            }

            Layer layer;
            FeatureService fs;
            ContentJson cj;

            try
            {
                // The same text is parsed twice because the URL may point at a whole service or at
                // a single layer, and either shape can prove validity.
                fs = JsonConvert.DeserializeObject<FeatureService>(responseMessage);
                layer = JsonConvert.DeserializeObject<Layer>(responseMessage);
            }
            catch (Exception e)
            {
                log.Exception(e);
                log.Error(responseMessage);
                return true;
            }

            // A layer-level response is accepted on its Id alone.
            if (layer.Id > -1)
            {
                return false;
            }

            if (fs.Layers.Count > 0)
            {
                return false;
            }

            if (fs.Tables.Count > 0)
            {
                return false;
            }

            // The message is already non-empty here, so this leaves it unchanged.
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

            // Used only for the warning log; the result is invalid whether or not a message is
            // found.
            var message = cj?.GetErrorMessage();

            if (message!=null)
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
