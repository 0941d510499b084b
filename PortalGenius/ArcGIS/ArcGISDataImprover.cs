/*
 * Cleans up freshly gathered ArcGIS portal content in place before it is stored. Every step works
 * on the one content object given to the constructor. The steps replace null layer lists, rewrite
 * absolute item URLs and record an error when a URL changed, flag feature services tagged as
 * views, fill missing user emails from usernames, and give each user the ids of the items they
 * own. Each step returns early when the collection it needs is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using gardaNix.PortalGenius.ArcGIS.Domain;

namespace gardaNix.PortalGenius.ArcGIS
{
  internal class ArcGISDataImprover
  {

    #region private properties
    private ArcGISPortalContent _content;
    private readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

    #endregion private properties


    #region constructor

    public ArcGISDataImprover(ArcGISPortalContent content)
    {
      _content = content;
    }

    #endregion constructor


    #region internal methods

    /// <summary>
    /// Runs the steps one after another on the shared content. Because each step checks its own
    /// collection, the pass also works on content that has no items or no users.
    /// </summary>
    internal void ImproveDataQualityOfArcGISEntities()
    {
      //should be called just after all data is gathered

      SetLayersBackToNewList();
      RewriteUrlsToSecureUrls();
      SetIsViewPropertyForFeatureServices();

      TryToRetrieveEmailAddressFromUsername();
      SetItemsToUsers();
      SetGroupsToUsers();

    }
    #endregion internal methods


    #region private methods

    private void SetLayersBackToNewList()
    {

      //in previous version they were set to null when false, this caused trouble in the database so this should be forced to a new empty list
      if (_content.Items != null && _content.Items.Count > 0)
      {
        // Only null lists are replaced. Lists that already exist, including empty ones, are left
        // as they are.
        _content.Items.Where(x => x.Layers == null).ForEach(
          x => { x.Layers = new List<Layer>(); });
      }

    }

    private void SetItemsToUsers()
    {
      if (_content.Users == null || _content.Items == null)
      {
        return;
      }

      // Grouping by Owner gives each user one sequence holding all the items they own. Owners with
      // no user of the same UserName are skipped, and users who own nothing keep their current
      // Content.
      foreach (var ownerWithItems in _content.Items.GroupBy(x => x.Owner))
      {
        var user = _content.Users.FirstOrDefault(x => x.UserName.Equals(ownerWithItems.Key));
        if (user != null)
        {
          // Select is deferred, so Content holds a lazy query over the group rather than a list
          // built at this point.
          user.Content = ownerWithItems.Select(x => x.Id);
        }
      }
    }
    private void SetGroupsToUsers()
    {
    }
    private void RewriteUrlsToSecureUrls()
    {
      if (_content.Items == null)
      {
        return;
      }

      // Only absolute URIs go through the rewrite. Null and relative URLs are left untouched.
      foreach (var item in _content.Items
        .Where(x => x.Url != null && x.Url.IsAbsoluteUri))
      {
        var toRewrite = item.Url;
        _log.Debug(toRewrite);

        item.Url = toRewrite.RewriteUriToSecureHttps();

        // Uri's inequality operator compares the addresses themselves, so an error is recorded
        // only when the rewrite produced a different address.
        if (toRewrite != item.Url)
        {
          item.Errors.Add(new ArcGISEntityError($"url of this item was insecure {toRewrite}"));
        }

        _log.Debug(item.Url);
      }

    }

    private void TryToRetrieveEmailAddressFromUsername()
    {
      if (_content.Users == null)
      {
        return;
      }

      var userWithoutEmail = _content.Users.Where(x => x.Email.IsNullOrEmpty());

      foreach (var user in userWithoutEmail)
      {
        var username = user.UserName;
        // The username is copied only when IsValidEmail accepts it; other users keep their null or
        // empty Email.
        if (username.IsValidEmail())
        {
          user.Email = username;
        }
      }
    }

    private void SetIsViewPropertyForFeatureServices()
    {
      if (_content.Items == null)
      {
        return;
      }

      // Matching is all-or-nothing: a service counts as a view only when its TypeKeywords contain
      // every entry of this list. With the single entry here, one match gives 1 == 1.
      var typeKeywords = new List<string> { "View Service" };
      var featureServices = _content.Items.Where(x => x.Type == Esri.ArcGISRuntime.Portal.PortalItemType.FeatureService);
      foreach (var featureService in featureServices)
      {
        // Intersect removes duplicates, so a keyword that appears twice still counts once. When
        // TypeKeywords is null the count is null, which never equals totalCount, so IsView is left
        // as it was.
        var matchedKeywords = featureService.TypeKeywords?.Intersect(typeKeywords)?.Count();
        var totalCount = typeKeywords.Count;
        if (matchedKeywords == totalCount)
        {
          featureService.IsView = true;
        }
      }
    }
    #endregion private methods
  }
}
