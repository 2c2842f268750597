using System.Collections.Generic;

namespace norbera.presenter
{
    /// <summary>
    /// Written from its callers: a details panel's rows by category (DetailsVM.AllDetails), as the
    /// metadata cards show them, one card a category.
    /// </summary>
    public sealed class DetailsContainer : Dictionary<string, DetailsCategory>
    {
    }

    /// <summary>
    /// Written from its callers: one category of a details panel, its rows by name.
    /// </summary>
    public sealed class DetailsCategory : Dictionary<string, ObservableDetailVM>
    {
        public DetailsCategory(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
