// Local stand-in for the ArcGIS portal / ArcGIS Server REST API and the vendor's administration service, for tests (not the real thing):
// ArcGIS Server services found by url in the data folder (service and layer JSON, record counts, attachments, admin WebHooks,
// WMS/WFS GetCapabilities) and the vendor's releases/latest. A secured service wants a token issued here (else 499, a bad or
// expired one 498); a public service takes none but still rejects a bad one. A url below a server that the data does not hold
// answers with the error object.
using System.Text.Json.Nodes;
using System.Xml.Linq;

namespace PortalGenius.StandIns
{
    public sealed partial class PortalStandIn
    {
        private static readonly string[] _layerOnlyKeys = { "recordCount", "attachments" };

        private Reply Server(Call call)
        {
            // Webhooks: .../rest/admin/services/<name>/FeatureServer/WebHooks belongs to .../rest/services/<name>/FeatureServer.
            var admin = call.Path.IndexOf("/rest/admin/services/", StringComparison.OrdinalIgnoreCase);
            if (admin >= 0)
            {
                var servicePath = call.Path.Substring(0, admin) + "/rest/services/" + call.Path.Substring(admin + "/rest/admin/services/".Length);
                var adminService = FindService(call.Host, servicePath, out var adminRest);
                if (adminService == null) return ServiceMissing();
                if (!Same(adminRest, "WebHooks")) return Reply.Error(400, "Invalid URL");
                return ServiceAccess(adminService, call, true) ?? Reply.Json(adminService.Json["webhooks"]?.DeepClone() ?? new JsonArray());
            }

            var service = FindService(call.Host, call.Path, out var rest);
            if (service != null) return Service(service, rest, call);
            if (call.Path.Contains("/services/", StringComparison.OrdinalIgnoreCase)) return ServiceMissing();
            return Reply.NotFound(call.Host + call.Path);
        }

        private static Reply ServiceMissing() => Reply.Error(404, "Service not found.");

        /// <summary>The service whose url the path is (or is below); host null matches any host.</summary>
        private ServiceSite FindService(string host, string path, out string rest)
        {
            foreach (var service in _data.Services.Where(x => host == null || x.Host == host).OrderByDescending(x => x.Path.Length))
            {
                rest = After(path, service.Path);
                if (rest != null) return service;
            }
            rest = null;
            return null;
        }

        private Reply AttachmentsUnderPortal(string rest, Call call)
        {
            // .../sharing/rest/<service path>/<id>/queryAttachments: the service host is lost, so the path alone finds it.
            var service = FindService(null, "/" + rest, out var serviceRest);
            return service == null ? ServiceMissing() : Service(service, serviceRest, call);
        }

        /// <summary>Null when the call may go on; else the error to answer with.</summary>
        private Reply ServiceAccess(ServiceSite service, Call call, bool adminOnly)
        {
            var token = call["token"];
            if (string.IsNullOrEmpty(token)) return service.Secured || adminOnly ? Reply.Error(499, "Token Required") : null;
            var issued = Check(token);
            if (issued == null) return Reply.Error(498, "Invalid Token");
            if (adminOnly && !IsAdmin(issued.User)) return Reply.Error(403, NoPermission);
            return null;
        }

        private Reply Service(ServiceSite service, string rest, Call call)
        {
            if (service.Kind == "wmsserver" || service.Kind == "wfsserver") return Ogc(service, rest, call);

            var denied = ServiceAccess(service, call, false);
            if (denied != null) return denied;

            var s = rest.Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (s.Length == 0)
            {
                var root = service.Json["service"] is JsonObject json ? Copy(json) : new JsonObject();
                root["layers"] = new JsonArray(service.Layers.Select(x => (JsonNode)LayerSummary(x, true)).ToArray());
                root["tables"] = new JsonArray(service.Tables.Select(x => (JsonNode)LayerSummary(x, false)).ToArray());
                return Reply.Json(root);
            }
            if (Is(s, "layers"))
            {
                return Reply.Json(new JsonObject
                {
                    ["layers"] = new JsonArray(service.Layers.Select(x => (JsonNode)Data.Without(x, _layerOnlyKeys)).ToArray()),
                    ["tables"] = new JsonArray(service.Tables.Select(x => (JsonNode)Data.Without(x, _layerOnlyKeys)).ToArray())
                });
            }
            if (s.Length > 2 || !int.TryParse(s[0], out var id)) return Reply.Error(400, "Invalid URL");

            var layer = service.Layers.Concat(service.Tables).FirstOrDefault(x => Data.Long(x, "id") == id);
            if (layer == null) return Reply.Error(400, "Invalid or missing layer or table ID: " + id);
            if (s.Length == 1) return Reply.Json(Data.Without(layer, _layerOnlyKeys));

            if (Same(s[1], "query"))
            {
                // ArcGIS Server's query operation can also return features, object ids and
                // extents. This stub answers only count queries. It takes the count from the
                // layer's recordCount in the data and ignores any where clause or other filter.
                if (!Same(call["returnCountOnly"], "true")) return Reply.Error(400, "The stand-in answers returnCountOnly=true queries only.");
                return Reply.Json(new JsonObject { ["count"] = Data.Long(layer, "recordCount") });
            }

            if (Same(s[1], "queryAttachments"))
            {
                if (layer["hasAttachments"]?.GetValue<bool>() != true) return Reply.Error(400, "Requested operation is not supported by this service.");
                var groups = Data.Objects(layer["attachments"])
                    .GroupBy(x => Data.Long(x, "parentObjectId"))
                    .Select(g => (JsonNode)new JsonObject
                    {
                        ["parentObjectId"] = g.Key,
                        ["parentGlobalId"] = null,
                        ["attachmentInfos"] = new JsonArray(g.Select(x => (JsonNode)Data.Without(x, "parentObjectId")).ToArray())
                    })
                    .ToArray();
                // The attachment groups come straight from the data, grouped by parentObjectId.
                // Here fields is always empty and parentGlobalId always null, and no objectIds or
                // definitionExpression parameter narrows the groups, whereas ArcGIS Server applies
                // them.
                return Reply.Json(new JsonObject { ["fields"] = new JsonArray(), ["attachmentGroups"] = new JsonArray(groups) });
            }

            return Reply.Error(400, "Invalid URL");
        }

        private static JsonObject LayerSummary(JsonObject layer, bool isLayer)
        {
            var summary = new JsonObject { ["id"] = Data.Get(layer, "id")?.DeepClone(), ["name"] = Data.Str(layer, "name") };
            if (!isLayer) return summary;
            // These are fixed values: every layer is listed as a visible top-level layer with no
            // sublayers. ArcGIS Server instead reports each layer's own group parent, sublayers
            // and default visibility.
            summary["parentLayerId"] = -1;
            summary["defaultVisibility"] = true;
            summary["subLayerIds"] = null;
            foreach (var key in new[] { "type", "geometryType", "minScale", "maxScale" })
                if (Data.Get(layer, key) != null) summary[key] = Data.Get(layer, key).DeepClone();
            return summary;
        }

        /// <summary>WMS 1.3.0 / WFS 2.0.0 capabilities listing the service's layers ("name" = layer id, "title" = layer name).</summary>
        private Reply Ogc(ServiceSite service, string rest, Call call)
        {
            var isWms = service.Kind == "wmsserver";
            var token = call["token"];
            var allowed = !service.Secured || Check(token) != null;
            if (rest != "") return Reply.NotFound(call.Host + call.Path);
            if (!allowed) return OgcException(isWms, "AccessDenied", "Token required");
            // Only GetCapabilities is served, so a GetMap call gets OperationNotSupported even
            // though the WMS capabilities below advertise it. A real WMS service would draw the
            // map.
            if (!Same(call["request"], "GetCapabilities")) return OgcException(isWms, "OperationNotSupported", "Request not supported: " + call["request"]);

            var title = Data.Str(service.Json["service"] as JsonObject, "title") ?? service.Path.Split('/')[^3];
            var summary = Data.Str(service.Json["service"] as JsonObject, "abstract") ?? "";
            XNamespace xlink = "http://www.w3.org/1999/xlink";
            if (isWms)
            {
                XNamespace wms = "http://www.opengis.net/wms";
                var document = new XDocument(new XDeclaration("1.0", "utf-8", null),
                    new XElement(wms + "WMS_Capabilities", new XAttribute("version", "1.3.0"), new XAttribute(XNamespace.Xmlns + "xlink", xlink),
                        new XElement(wms + "Service",
                            new XElement(wms + "Name", "WMS"),
                            new XElement(wms + "Title", title),
                            new XElement(wms + "Abstract", summary),
                            new XElement(wms + "OnlineResource", new XAttribute(xlink + "href", service.Url))),
                        new XElement(wms + "Capability",
                            new XElement(wms + "Request",
                                new XElement(wms + "GetCapabilities", new XElement(wms + "Format", "text/xml")),
                                new XElement(wms + "GetMap", new XElement(wms + "Format", "image/png"))),
                            new XElement(wms + "Exception", new XElement(wms + "Format", "XML")),
                            new XElement(wms + "Layer",
                                new XElement(wms + "Title", title),
                                service.Layers.Select(x => new XElement(wms + "Layer", new XAttribute("queryable", "1"),
                                    new XElement(wms + "Name", Data.Str(x, "id")),
                                    new XElement(wms + "Title", Data.Str(x, "name"))))))));
                return Reply.Xml(document.Declaration + "\n" + document);
            }

            XNamespace wfs = "http://www.opengis.net/wfs/2.0";
            XNamespace ows = "http://www.opengis.net/ows/1.1";
            var wfsDocument = new XDocument(new XDeclaration("1.0", "utf-8", null),
                new XElement(wfs + "WFS_Capabilities", new XAttribute("version", "2.0.0"),
                    new XAttribute(XNamespace.Xmlns + "wfs", wfs), new XAttribute(XNamespace.Xmlns + "ows", ows),
                    new XElement(ows + "ServiceIdentification",
                        new XElement(ows + "Title", title),
                        new XElement(ows + "Abstract", summary),
                        new XElement(ows + "ServiceType", "WFS"),
                        new XElement(ows + "ServiceTypeVersion", "2.0.0")),
                    new XElement(wfs + "FeatureTypeList",
                        service.Layers.Select(x => new XElement(wfs + "FeatureType",
                            new XElement(wfs + "Name", Data.Str(x, "name")),
                            new XElement(wfs + "Title", Data.Str(x, "name")))))));
            return Reply.Xml(wfsDocument.Declaration + "\n" + wfsDocument);
        }

        private static Reply OgcException(bool isWms, string code, string text)
        {
            if (isWms)
            {
                XNamespace ogc = "http://www.opengis.net/ogc";
                return Reply.Xml(new XElement(ogc + "ServiceExceptionReport", new XAttribute("version", "1.3.0"),
                    new XElement(ogc + "ServiceException", new XAttribute("code", code), text)).ToString());
            }
            XNamespace ows = "http://www.opengis.net/ows/1.1";
            return Reply.Xml(new XElement(ows + "ExceptionReport", new XAttribute("version", "2.0.0"), new XAttribute(XNamespace.Xmlns + "ows", ows),
                new XElement(ows + "Exception", new XAttribute("exceptionCode", code), new XElement(ows + "ExceptionText", text))).ToString());
        }

        /// <summary>The vendor's administration service: releases/latest?component=NAME, the newest release that is not a pre-release.</summary>
        private Reply Vendor(Call call)
        {
            var rest = After(call.Path, "/Administration/API/PortalGenius");
            if (!Same(rest, "releases/latest")) return Reply.NotFound(call.Host + call.Path);

            var component = call["component"];
            var latest = _data.Releases
                .Where(x => Same(Data.Str(x, "component"), component) && x["preRelease"]?.GetValue<bool>() != true)
                .OrderByDescending(x => Data.Long(x["versionNumber"] as JsonObject, "major"))
                .ThenByDescending(x => Data.Long(x["versionNumber"] as JsonObject, "minor"))
                .ThenByDescending(x => Data.Long(x["versionNumber"] as JsonObject, "build"))
                .FirstOrDefault();
            if (latest == null) return Reply.Json(new JsonObject { ["message"] = "No release of component " + component }, 404);
            return Reply.Json(Copy(latest));
        }
    }
}
