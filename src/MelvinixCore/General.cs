using System;

namespace MelvinixCore.Utilities
{
    public static class General
    {
        public struct DateTimeSpan
        {
            /// <summary>
            /// Whole days between the two dates, in either order.
            /// </summary>
            public int Days { get; private set; }

            public static DateTimeSpan CompareDates(DateTime date1, DateTime date2)
            {
                return new DateTimeSpan { Days = Math.Abs((date1 - date2).Days) };
            }
        }
    }
}
