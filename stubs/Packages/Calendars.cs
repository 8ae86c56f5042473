// Stand-in for Plugin.Calendars, which no registry serves here: the device calendar, one editable
// calendar whose events are kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Calendars.Abstractions;

namespace Plugin.Calendars.Abstractions
{
    public class Calendar
    {
        public string ExternalID { get; set; }
        public string Name { get; set; }
        public bool CanEditEvents { get; set; }
    }

    public class CalendarEvent
    {
        public string ExternalID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Location { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public bool AllDay { get; set; }
    }

    public interface ICalendars
    {
        Task<IList<Calendar>> GetCalendarsAsync();
        Task<IList<CalendarEvent>> GetEventsAsync(Calendar calendar, DateTime start, DateTime end);
        Task AddOrUpdateEventAsync(Calendar calendar, CalendarEvent calendarEvent);
    }
}

namespace Plugin.Calendars
{
    public class CrossCalendars : ICalendars
    {
        public static ICalendars Current { get; set; } = new CrossCalendars();

        readonly Calendar calendar = new Calendar { ExternalID = "1", Name = "Calendar", CanEditEvents = true };
        readonly List<CalendarEvent> events = new List<CalendarEvent>();

        public Task<IList<Calendar>> GetCalendarsAsync()
        {
            // Always this one calendar, where the plugin lists the device's calendars; the other
            // methods ignore their calendar argument and keep every event in one list.
            return Task.FromResult<IList<Calendar>>(new List<Calendar> { calendar });
        }

        public Task<IList<CalendarEvent>> GetEventsAsync(Calendar calendar, DateTime start, DateTime end)
        {
            lock (events)
                return Task.FromResult<IList<CalendarEvent>>(events.Where(e => e.Start <= end && e.End >= start).ToList());
        }

        public Task AddOrUpdateEventAsync(Calendar calendar, CalendarEvent calendarEvent)
        {
            lock (events)
            {
                if (calendarEvent.ExternalID == null)
                {
                    calendarEvent.ExternalID = Guid.NewGuid().ToString();
                    events.Add(calendarEvent);
                }
                else
                    events[events.FindIndex(e => e.ExternalID == calendarEvent.ExternalID)] = calendarEvent;
            }
            return Task.CompletedTask;
        }
    }
}
