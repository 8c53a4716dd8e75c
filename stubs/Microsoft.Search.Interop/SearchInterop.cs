// Stand-in for the Windows Search COM interop assembly (Microsoft.Search.Interop), which needs
// Windows and COM. It holds only the members the library calls and keeps the SystemIndex
// catalog's crawl scope rules in memory for the life of the process.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Search.Interop
{
    /// <summary>
    /// Hands out catalogs by name.
    /// </summary>
    public interface ISearchManager
    {
        ISearchCatalogManager GetCatalog(string pszCatalog);
    }

    /// <summary>
    /// Gives access to one catalog's crawl scope.
    /// </summary>
    public interface ISearchCatalogManager
    {
        ISearchCrawlScopeManager GetCrawlScopeManager();
    }

    /// <summary>
    /// Reads and changes the rules that say which folders are crawled.
    /// </summary>
    public interface ISearchCrawlScopeManager
    {
        int IncludedInCrawlScope(string pszURL);

        void AddUserScopeRule(string pszUrl, int fInclude, int fOverrideChildren, uint fFollowFlags);

        void RemoveScopeRule(string pszRule);

        void SaveAll();
    }

    /// <summary>
    /// The search manager; only the SystemIndex catalog exists.
    /// </summary>
    public class CSearchManagerClass : ISearchManager
    {
        public ISearchCatalogManager GetCatalog(string pszCatalog)
        {
            if (!string.Equals(pszCatalog, "SystemIndex", StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("No such catalog: " + pszCatalog, nameof(pszCatalog));
            }
            return new CatalogManager();
        }
    }

    /// <summary>
    /// The SystemIndex catalog.
    /// </summary>
    internal class CatalogManager : ISearchCatalogManager
    {
        public ISearchCrawlScopeManager GetCrawlScopeManager() => new CrawlScopeManager();
    }

    /// <summary>
    /// Rules map a folder to include (true) or exclude (false); the longest rule at or above a
    /// folder decides. Changes wait in this instance until SaveAll.
    /// </summary>
    internal class CrawlScopeManager : ISearchCrawlScopeManager
    {
        private static readonly Dictionary<string, bool> _savedRules = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
        private readonly List<Action<Dictionary<string, bool>>> _pending = new List<Action<Dictionary<string, bool>>>();

        private static string Normalize(string url) => url.TrimEnd('\\', '/');

        private static bool IsAtOrUnder(string folder, string rule) =>
            folder.Equals(rule, StringComparison.OrdinalIgnoreCase)
            || (folder.StartsWith(rule, StringComparison.OrdinalIgnoreCase) && (folder[rule.Length] == '\\' || folder[rule.Length] == '/'));

        public int IncludedInCrawlScope(string pszURL)
        {
            string folder = Normalize(pszURL);
            lock (_savedRules)
            {
                var rule = _savedRules.Where(r => IsAtOrUnder(folder, r.Key)).OrderByDescending(r => r.Key.Length).FirstOrDefault();
                return rule.Key != null && rule.Value ? 1 : 0;
            }
        }

        public void AddUserScopeRule(string pszUrl, int fInclude, int fOverrideChildren, uint fFollowFlags)
        {
            string rule = Normalize(pszUrl);
            _pending.Add(rules =>
            {
                if (fOverrideChildren != 0)
                {
                    foreach (string child in rules.Keys.Where(k => IsAtOrUnder(k, rule)).ToList())
                    {
                        rules.Remove(child);
                    }
                }
                rules[rule] = fInclude != 0;
            });
        }

        public void RemoveScopeRule(string pszRule)
        {
            string rule = Normalize(pszRule);
            _pending.Add(rules => rules.Remove(rule));
        }

        public void SaveAll()
        {
            lock (_savedRules)
            {
                _pending.ForEach(change => change(_savedRules));
            }
            _pending.Clear();
        }
    }
}
