/*
 * Defines filter and sort choices as enums with explicit integer values starting at zero.
 */
namespace PrisaVan.SermonTracker
{
    enum FilterByType
    {
        AllSermons      = 0,
        Bookmarked      = 1,
        WithScriptures  = 2,
        WithNotes       = 3
    }

    enum SortByType
    {
        Title           = 0,
        Date            = 1
    }
}
