/*
 * Builds a parenthesised SQL condition that matches items whose extension is any of the given file
 * types, optionally excluding items tagged as step captures. The Properties and QueryConstants
 * classes hold the Windows Search column and keyword names that this class and the query classes
 * paste into their SQL.
 */
namespace Library.WindowsSearch
{
    internal sealed class MediaTypeSearchCriteria : IMediaTypeSearchCriteria
    {
        public MediaTypeSearchCriteria(FileType[] fileTypes, bool filterOutProjects = false)
        {
            _fileTypes = fileTypes;
            _filterOutProjects = filterOutProjects;
        }

        /// <summary>
        /// This constructor leaves _filterOutProjects false, so step captures are never excluded.
        /// </summary>
        public MediaTypeSearchCriteria(FileType fileType)
        {
            _fileTypes = new FileType[] { fileType };
        }

        public FileType[] FileTypes { get { return _fileTypes; } }

        public string GetWhereSql()
        {
            string where = string.Empty;

            // For example, types A, null and B yield "SYSTEM.FILEEXTENSION = <A> OR
            // SYSTEM.FILEEXTENSION = <B>", with each extension quoted and escaped by the helper.
            for (int i = 0; i < _fileTypes.Length; i++)
            {
                // A null entry adds nothing, and " OR " goes only between two conditions.
                if (_fileTypes[i] != null)
                {
                    if (where.Length > 0)
                    {
                        where += " OR ";
                    }
                    where += $"{Properties.FileExtension} = " + WindowsSearchSqlHelper.QuoteAndEscapedSqlString(_fileTypes[i].Extension);
                }
            }

            // With no file type given the fragment stays valid SQL and matches no library file.
            if (where.Length == 0)
            {
                where = $"{Properties.FileExtension} IS NULL";
            }

            // The OR chain is bracketed before AND NOT, so the exclusion applies to every
            // extension and not just the last one.
            if (_filterOutProjects)
            {
                var stepCaptureTag = TagPrefix.StepCapture.PrefixWithColon + "true";
                where = $"({where}) AND NOT {Properties.Keywords} = SOME ARRAY['{stepCaptureTag}']";
            }

            // The outer parentheses let a caller join this fragment with other conditions without
            // precedence problems.
            return "(" + where + ")";
        }

        private readonly FileType[] _fileTypes;
        private readonly bool _filterOutProjects;
    }

    public sealed class Properties
    {
        public const string Keywords = "SYSTEM.KEYWORDS";
        public const string ItemPathDisplay = "SYSTEM.ITEMPATHDISPLAY";
        public const string ItemUrl = "SYSTEM.ITEMURL";
        public const string FileExtension = "SYSTEM.FILEEXTENSION";
        public const string DateCreated = "SYSTEM.DATECREATED";
        public const string DateModified = "SYSTEM.DATEMODIFIED";
        public const string DateEncoded = "SYSTEM.MEDIA.DATEENCODED";
        public const string FileName = "SYSTEM.FILENAME";
        public const string Size = "SYSTEM.SIZE";
        public const string VideoFrameWidth = "SYSTEM.VIDEO.FRAMEWIDTH";
        public const string VideoFrameHeight = "SYSTEM.VIDEO.FRAMEHEIGHT";
        public const string VideoDuration = "SYSTEM.MEDIA.DURATION";
    }

    public sealed class QueryConstants
    {
        /// <summary>
        /// Column under which a grouped query returns each group's rows as a nested reader.
        /// </summary>
        public const string HierachicalRows = "Chapter";
        public const string SystemIndex = "SYSTEMINDEX";
        public const string Directory = "DIRECTORY";
    }
}
