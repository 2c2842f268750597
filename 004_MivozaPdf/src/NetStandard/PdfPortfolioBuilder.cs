/*
 * Wraps a portfolio (collection) COS dictionary and keeps typed views of its sort, schema and
 * folder entries in step with it. The parameterless constructor builds a new dictionary typed as a
 * collection, with an empty root folder. The other constructor wraps a loaded dictionary and
 * builds a wrapper for each of the sort, schema and folders entries that is itself a dictionary.
 * Each typed setter stores the wrapper in its field and writes the wrapper's COS value under the
 * matching key, or null when cleared, so the dictionary returned by CosDictionary reflects every
 * assignment.
 */
using System;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Portfolios;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.NetStandard
{
    internal class PdfPortfolioBuilder
    {
        private PdfCosDictionary cosDictionary;
        private PdfPortfolioItem initialView;
        private PdfPortfolioSortInformation sort;
        private PdfPortfolioAttributeDefinitions schema;
        private PdfPortfolioFolder rootFolder;

        internal PdfPortfolioBuilder()
        {
            this.cosDictionary = new PdfCosDictionary();
            this.cosDictionary[PdfNames.Type] = PdfNames.Collection;
            // Goes through the RootFolder setter rather than the field, so the new folder's
            // dictionary is also written under the folders key.
            this.RootFolder = new PdfPortfolioFolder();
        }

        internal PdfPortfolioBuilder(PdfCosDictionary cosDictionary)
        {
            this.cosDictionary = cosDictionary;

            PdfCosDictionary sortKey = this.cosDictionary[PdfNames.Sort] as PdfCosDictionary;
            if (sortKey != null)
            {
                this.sort = new PdfPortfolioSortInformation(sortKey);
            }

            PdfCosDictionary schemaKey = this.cosDictionary[PdfNames.Schema] as PdfCosDictionary;
            if (schemaKey != null)
            {
                this.schema = new PdfPortfolioAttributeDefinitions(schemaKey);
            }

            PdfCosDictionary folderKey = this.cosDictionary[PdfNames.Folders] as PdfCosDictionary;
            if (folderKey != null)
            {
                // The folders entry already exists here, so only the field is set. The else branch
                // uses the setter, which adds a new root folder's dictionary to the loaded
                // dictionary.
                this.rootFolder = new PdfPortfolioFolder(folderKey);
            }
            else
            {
                this.RootFolder = new PdfPortfolioFolder();
            }
        }

        internal PdfCosDictionary CosDictionary
        {
            get { return this.cosDictionary; }
        }

        internal PdfPortfolioDisplayMode DisplayMode
        {
            get
            {
                // Details is the fallback: any name other than "/T" or "/H", including "/D",
                // leaves it unchanged.
                PdfPortfolioDisplayMode displayMode = PdfPortfolioDisplayMode.Details;

                string displayModeName = this.cosDictionary.ExtractRegistry("/View", "/D");

                switch (displayModeName)
                {
                    case "/D":
                        displayMode = PdfPortfolioDisplayMode.Details;
                        break;
                    case "/T":
                        displayMode = PdfPortfolioDisplayMode.Tile;
                        break;
                    case "/H":
                        displayMode = PdfPortfolioDisplayMode.Hidden;
                        break;
                }

                return displayMode;
            }
            set
            {
                // Builds the name from the first letter of the enum member's name. For example,
                // Tile gives "/T" and Hidden gives "/H", the same names the getter's switch
                // recognizes, so a set followed by a get returns the same member.
                string displayMode = '/' + value.ToString().Substring(0, 1);
                this.cosDictionary[PdfNames.View] = PdfNames.GetMatchingName(displayMode);
            }
        }

        internal PdfPortfolioItem InitialView
        {
            // InitialView is kept only in this field; no dictionary key is written for it.
            get { return this.initialView; }
            set { this.initialView = value; }
        }

        internal PdfPortfolioSortInformation Sort
        {
            get { return this.sort; }
            set
            {
                // Skips the dictionary write when the same value is assigned again; Schema and
                // RootFolder use the same guard.
                if (this.sort != value)
                {
                    this.sort = value;

                    if (this.sort != null)
                    {
                        // The sort entry takes the wrapper's CheckActivator value, while Schema
                        // and RootFolder store the wrapper's CosDictionary.
                        this.cosDictionary[PdfNames.Sort] = this.sort.CheckActivator;
                    }
                    else
                    {
                        this.cosDictionary[PdfNames.Sort] = null;
                    }
                }
            }

        }

        internal PdfPortfolioAttributeDefinitions Schema
        {
            get { return this.schema; }
            set
            {
                if (this.schema != value)
                {
                    this.schema = value;

                    if (this.schema != null)
                    {
                        this.cosDictionary[PdfNames.Schema] = this.schema.CosDictionary;
                    }
                    else
                    {
                        this.cosDictionary[PdfNames.Schema] = null;
                    }
                }
            }
        }

        internal PdfPortfolioFolder RootFolder
        {
            get { return this.rootFolder; }
            set
            {
                if (this.rootFolder != value)
                {
                    this.rootFolder = value;

                    if (this.rootFolder != null)
                    {
                        this.cosDictionary[PdfNames.Folders] = this.rootFolder.CosDictionary;
                    }
                    else
                    {
                        this.cosDictionary[PdfNames.Folders] = null;
                    }

                }
            }
        }
    }
}
