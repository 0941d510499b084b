/*
 * Refines the type of an ArcGIS portal item by matching its type string, original type string and
 * type keywords against fixed keyword sets. Each Determine method tests its rules in a set order
 * and returns the first match. A fallback type applies when no rule matches. Rules with several
 * keywords go through CheckKeywords, which needs every listed keyword to be present.
 */
using System.Collections.Generic;
using System.Linq;
using gardaNix.PortalGenius.ArcGIS.Domain;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.ArcGIS.Conversion
{
	class PortalGeniusItemTypeFinder
	{
		private readonly List<string> _keyWordsForExperienceBuilder;
		private readonly List<string> _keyWordsForRegisteredApp;
		private readonly List<string> _keyWordsNotAllowedForRegisteredApp;
		private readonly List<string> _keyWordsForProxyApp;
		private readonly List<string> _keyWordsForDynamicTiledLayer;
		private readonly List<string> _keyWordsForTiledLayer;

		public PortalGeniusItemTypeFinder()
		{
			// "Application" serves both as the type string tested by callers and as one of the two
			// keywords a registered app must carry.
			_keyWordsForRegisteredApp = new List<string>() { "Application", "Registered App" };
			_keyWordsNotAllowedForRegisteredApp = new List<string>() { "Ready To Use" };
			_keyWordsForProxyApp = new List<string>() { "App Proxy" };
			_keyWordsForExperienceBuilder = new List<string>() { "EXB Experience", "Web Application", "Web Experience", "Web Mapping Application" };
			_keyWordsForDynamicTiledLayer = new List<string>() { "Image Service", "Dynamic Imagery Layer" };
			_keyWordsForTiledLayer = new List<string>() { "Image Service", "Tiled Imagery" };
		}

		internal PortalGeniusItemType DetermineTypeOfWebMappingApplication(ArcGISItem webmappingApplication)
		{
			if (webmappingApplication.TypeKeywords == null)
				return PortalGeniusItemType.Unknown;
			// Story map keywords win over every later rule. Each of these is an exact match on a
			// single keyword.
			if (webmappingApplication.TypeKeywords.Contains("Story Map") || webmappingApplication.TypeKeywords.Contains("Story Maps") || webmappingApplication.TypeKeywords.Contains("StoryMap"))
				return PortalGeniusItemType.StoryMap;
			// Example: type Application with keywords Application, Registered App and App Proxy
			// gives ProxyApp. Adding Ready To Use gives WebMappingApplication, because that test
			// comes first.
			if (webmappingApplication.TypeString.Equals("Application") && CheckKeywords(_keyWordsForRegisteredApp, webmappingApplication.TypeKeywords))
			{
				if (CheckKeywords(_keyWordsNotAllowedForRegisteredApp, webmappingApplication.TypeKeywords))
					return PortalGeniusItemType.WebMappingApplication;
				else if (CheckKeywords(_keyWordsForProxyApp, webmappingApplication.TypeKeywords))
					return PortalGeniusItemType.ProxyApp;
				return PortalGeniusItemType.RegisteredApp;
			}
			else if (webmappingApplication.TypeKeywords.Contains("Web AppBuilder"))
			{
				return PortalGeniusItemType.WebAppBuilderApp;
			}
			return PortalGeniusItemType.WebMappingApplication;
		}

		internal PortalGeniusItemType DetermineTypeOfUnknown(ArcGISItem itemWithUnknownType)
		{
			// Exact matches on the original type string come first, and keyword rules run only
			// when none of them hits. An Experience Builder match needs all four keywords, so an
			// item tagged only Web Experience falls through to the later rules.
			if (string.IsNullOrEmpty(itemWithUnknownType.OriginalTypeString))
				return PortalGeniusItemType.Unknown;
			if(itemWithUnknownType.OriginalTypeString.Equals("Notebook"))
				return PortalGeniusItemType.Notebook;
			else if (itemWithUnknownType.OriginalTypeString.Equals("StoryMap"))
				return PortalGeniusItemType.StoryMap;
			else if(itemWithUnknownType.OriginalTypeString.Equals("GeoJson"))
				return PortalGeniusItemType.GeoJson;
			else if (CheckKeywords(_keyWordsForExperienceBuilder, itemWithUnknownType.TypeKeywords))
				return PortalGeniusItemType.WebExperience;
			else if (itemWithUnknownType.TypeString.Equals("Application") && CheckKeywords(_keyWordsForRegisteredApp, itemWithUnknownType.TypeKeywords))
			{
				// This path has no App Proxy test, so such an item is returned as RegisteredApp
				// here.
				if (CheckKeywords(_keyWordsNotAllowedForRegisteredApp, itemWithUnknownType.TypeKeywords))
					return PortalGeniusItemType.WebMappingApplication;
				return PortalGeniusItemType.RegisteredApp;
			}
			return PortalGeniusItemType.Unknown;
		}

		/// <summary>
		/// True only when the item has every expected keyword; for example, 2 of 2 matches is true
		/// and 1 of 2 is false. Duplicate item keywords count once because Intersect yields
		/// distinct values. An item without keywords matches none.
		/// </summary>
		private bool CheckKeywords(List<string> keywordsExpected, IEnumerable<string> keyWordsOfItem)
		{
			return keyWordsOfItem != null && keyWordsOfItem.Intersect(keywordsExpected).Count() == keywordsExpected.Count;
		}

		public PortalGeniusItemType DetermineTypeOfImageService(ArcGISItem arcGisEntity)
		{
			// Example: keywords Image Service and Tiled Imagery fail the dynamic check but pass
			// the tiled one, giving TiledImageryLayer. Image Service alone gives ImageService.
			if(CheckKeywords(_keyWordsForDynamicTiledLayer, arcGisEntity.TypeKeywords))
				return PortalGeniusItemType.DynamicTiledMapService;
			else if(!CheckKeywords(_keyWordsForTiledLayer, arcGisEntity.TypeKeywords))
				return PortalGeniusItemType.ImageService;
			return PortalGeniusItemType.TiledImageryLayer;
		}
	}
}
