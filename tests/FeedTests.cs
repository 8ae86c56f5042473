/*
 * Tests of the news and exhibitions lists: searching, refreshing while the server fails, opening a
 * full text or a show's info link, and adding a show to the calendar once permission is given.
 */
using System.Linq;
using Plugin.Calendars;
using Xunit;

public class NewsTests : AppHarness
{
    [Fact]
    public void NewsListSearchesRefreshesAndOpensTheFullText()
    {
        Launch();
        Run("menu");
        Tap("News");
        Assert.Matches(@"design award[^\n]*\n[^\n]*New LED wash range", Screen);

        // The search matches text in the news body, not only in the titles shown on the list.
        Tap("Search");
        Run("search hands-on");
        Assert.Contains("Training days in spring", Screen);
        Assert.DoesNotContain("New LED wash range", Screen);
        // An empty search brings back the whole list before the refresh is tried.
        Run("search");

        // A refresh while the server fails still lists the news from the earlier answer.
        Server.Failing = true;
        Run("refresh");
        Assert.Contains("Followspots on a world tour", Screen);
        Server.Failing = false;

        Tap("New LED wash range");
        Assert.Contains("=== New LED wash range ===", Screen);
        Assert.Contains("The new LED wash range ships from this month", Screen);
    }
}

public class ExhibitionsTests : AppHarness
{
    [Fact]
    public void ExhibitionsScrollToTheNextShowOpenInfoAndAddToTheCalendar()
    {
        Launch();
        Run("menu");
        Tap("Exhibitions");
        // The "> " prefix marks the row the list scrolled to, so the test waits until the scroll
        // has happened.
        WaitFor("\n> ");
        Assert.Matches(@"Theatre Tech[^\n]*\n> [^\n]*Live Design[^\n]*\n[^\n]*Stage Expo[^\n]*\n[^\n]*Light Show", Screen);

        Assert.Contains("Browser: https://exhibitions.example/livedesign", Tap("ic_info_outline_white", on: "Live Design"));

        Tap("ic_event_white", on: "Live Design");
        // The calendar permission is asked first and the add is confirmed next; the events query
        // then finds exactly that one event within the show's dates.
        Answer("Allow");
        Answer("YES");
        Assert.Contains("Event added", Screen);
        Run("answer 1");
        var events = CrossCalendars.Current.GetEventsAsync(null, new System.DateTime(2029, 10, 22), new System.DateTime(2029, 10, 26)).Result;
        Assert.Equal("Live Design", events.Single().Name);

        // A second add for the same show is refused because the event is already in the calendar.
        Tap("ic_event_white", on: "Live Design");
        Assert.Contains("Event exists", Screen);
        Run("answer 1");

        Tap("Search");
        Run("search prague");
        Assert.Contains("Theatre Tech", Screen);
        Assert.DoesNotContain("Live Design", Screen);
    }
}
