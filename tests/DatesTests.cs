/*
 * Exercises the date, time-of-day and duration routines through raw pointers into their fixed
 * layouts. A datetime holds its calendar date at offset 0 and its time of day at offset 12, and a
 * duration keeps its total in milliseconds as a long at offset 24. The helper At builds a datetime
 * from parts, and the tests then check conversions, arithmetic and level-limited comparisons.
 * Levels 1 to 3 stop at year, month or day, and levels 4 to 7 stop at hours, minutes, seconds or
 * fraction. Other tests cover the wall clock, the tick counter, the seeded random generator and
 * leap years.
 */
using System;
using System.Linq;
using System.Threading;
using Xunit;

public unsafe class DatesTests
{
    /// <summary>
    /// Builds a datetime on the stack by writing the date through a CalendarDate view of its start
    /// and the time through a TimeOfDay view 12 bytes in; minutes, seconds and fraction are always
    /// zero.
    /// </summary>
    private static datetime.datetime At(int day, int month, int year, int hours = 0)
    {
        datetime.datetime value;
        Module1.SetDateFromParts((datetime.CalendarDate*)&value, day, month, year);
        Module1.SetTimeFromParts((datetime.TimeOfDay*)((byte*)&value + 12), hours, 0, 0, 0);
        return value;
    }

    private static (int, int, int) Parts(datetime.CalendarDate* date)
    {
        return (Module1.GetDateDay(date), Module1.GetDateMonth(date), Module1.GetDateYear(date));
    }

    [Fact]
    public void CalendarDatesAndDateTimes()
    {
        datetime.datetime march = At(15, 3, 2024);
        var date = (datetime.CalendarDate*)&march;
        // Day numbers count from 1 January of the base year as day 0: 365 days of 2023, plus 31
        // and 29 for January and February of the leap year 2024, plus 15, minus one gives 439.
        Assert.Equal(439, Module1.ComputeDayOfYear(date, 2023));
        datetime.CalendarDate back;
        Module1.SetDateFromDaysSince(&back, 439, 2023);
        Assert.Equal((15, 3, 2024), Parts(&back));
        Module1.SetDateFromParts(&back, 31, 1, 2024);
        Module1.AddDaysToDate(&back, 1);
        Assert.Equal((1, 2, 2024), Parts(&back));
        // Stepping back 43 days from 1 February crosses the year: 31 days reach 1 January, and the
        // remaining 12 land on 20 December 2023.
        Module1.AddDaysToDate(&back, -43);
        Assert.Equal((20, 12, 2023), Parts(&back));

        datetime.datetime start = At(30, 12, 2023, 8), end = At(2, 2, 2024, 9), copy;
        Module1.CopyDatetime(&copy, &end);
        Assert.Equal(0, Module1.CompareDatetimes(&copy, &end, 7u));
        Assert.True(Module1.CompareDates((datetime.CalendarDate*)&start, (datetime.CalendarDate*)&end, 1u) < 0);
        Assert.True(Module1.IsDatetimeBefore(&start, &end));
        Assert.False(Module1.IsDatetimeBefore(&end, &start));
        // From 30 December it takes 2 days to reach 1 January and 32 more to reach 2 February,
        // giving 34; the reverse order yields 0 rather than a negative count, as does an equal
        // pair.
        Assert.Equal(34, Module1.CountDaysSince(&end, &start));
        Assert.Equal(0, Module1.CountDaysSince(&start, &end));
        Assert.Equal(0, Module1.CountDaysSince(&end, &copy));
    }

    [Fact]
    public void TimesOfDayAndDurations()
    {
        datetime.TimeOfDay time, other;
        // Fractions are milliseconds: 3,723,004 is 3,600,000 for one hour, 120,000 for two
        // minutes, 3,000 for three seconds and 4 left over.
        Module1.SetTimeFromFraction(&time, 3723004L);
        Module1.SetTimeFromParts(&other, 1, 2, 3, 4);
        Assert.Equal((1, 2, 3, 4), (Module1.GetTimeHours(&time), Module1.GetTimeMinutes(&time), Module1.GetTimeSeconds(&time), Module1.GetTimeFraction(&time)));
        Assert.Equal(0, Module1.CompareTimes(&time, &other, 7u));

        datetime.duration parts, fraction, frames;
        Module1.SetDurationFromParts(&parts, 1, 2, 3, 4, 5);
        // One day, two hours, three minutes, four seconds and five milliseconds total 86,400,000 +
        // 7,200,000 + 180,000 + 4,000 + 5 = 93,784,005, stored as a long at offset 24.
        Assert.Equal(93784005L, *(long*)((byte*)&parts + 24));
        Module1.SetDurationFromFraction(&fraction, 93784005L);
        Assert.Equal(0, Module1.CompareDurations(&fraction, &parts, 7u));
        Assert.Equal((1, 2, 3, 4, 5), (Module1.GetDurationDays(&fraction), Module1.GetDurationHours(&fraction), Module1.GetDurationMinutes(&fraction), Module1.GetDurationSeconds(&fraction), Module1.GetDurationFraction(&fraction)));
        // 88,200 frames at 44,100 per second are two seconds, kept as 2,000 milliseconds.
        Module1.SetDurationFromFrames(&frames, 88200L, 44100);
        Assert.Equal(2000L, *(long*)((byte*)&frames + 24));
        Assert.Equal(2, Module1.GetDurationSeconds(&frames));
    }

    [Fact]
    public void ClockFollowsTheSystem()
    {
        long stored;
        long now = Module1.GetCurrentTime64(&stored);
        Assert.Equal(now, stored);
        // The stored value is seconds since the Unix epoch; the one-second window allows for the
        // clock ticking over between the call and the check.
        Assert.InRange(now, DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 1, DateTimeOffset.UtcNow.ToUnixTimeSeconds());
        uint ticks = Module1.GetSystemTickCount();
        Thread.Sleep(50);
        // The tick count is in milliseconds; unsigned subtraction keeps the difference right
        // across a counter wrap, and the range allows for timer granularity and scheduling delay.
        Assert.InRange(Module1.GetSystemTickCount() - ticks, 40u, 5000u);
    }

    [Fact]
    public void RandomNumbersFollowTheMersenneTwister()
    {
        MTRand generator;
        // Clearing the shared flag forces EnsureGeneratorSeeded to seed again, so the test sees
        // the sequence from its start; each NextDouble divides one 32-bit output by 2^32, giving a
        // value in [0, 1).
        Module1.RandomSeeded = false;
        Module1.EnsureGeneratorSeeded(&generator);
        Assert.Equal(3499211612.0 / 4294967296.0, Module1.NextDouble(&generator));
        // Seeded already: a second generator does not start the sequence again.
        Module1.EnsureGeneratorSeeded(&generator);
        Assert.Equal(581869302.0 / 4294967296.0, Module1.NextDouble(&generator));
        // Seeding explicitly restarts the generator from the given seed whatever the flag holds.
        Module1.SeedMersenneTwister(&generator, 1u);
        Assert.Equal(1791095845.0 / 4294967296.0, Module1.NextDouble(&generator));
    }

    [Fact]
    public void LeapYears()
    {
        // 1900 is divisible by 100 but not by 400, so it is not a leap year; 2000 is divisible by
        // 400, so it is.
        Assert.Equal(new[] { 365, 366, 366, 365 }, new[] { Module1.GetDaysInYear(1900), Module1.GetDaysInYear(2000), Module1.GetDaysInYear(2024), Module1.GetDaysInYear(2023) });
    }

    [Fact]
    public void ComparisonsStopAtTheirDetailLevel()
    {
        datetime.datetime early = At(31, 1, 2024, 23), late = At(1, 3, 2024, 1);
        var a = (datetime.CalendarDate*)&early;
        var b = (datetime.CalendarDate*)&late;
        // Each comparison returns the difference of the first unequal field it reaches and stops
        // there: the same year gives 0 at level 1, months 1 and 3 give -2, and level 3 never
        // reaches the days.
        Assert.Equal(new[] { 0, -2, -2 }, new[] { Module1.CompareDates(a, b, 1u), Module1.CompareDates(a, b, 2u), Module1.CompareDates(a, b, 3u) });
        Module1.SetDateFromParts(b, 1, 1, 2024);
        // With both dates in January the first difference is at the day, 31 - 1 = 30.
        Assert.Equal(new[] { 0, 0, 30 }, new[] { Module1.CompareDates(a, b, 1u), Module1.CompareDates(a, b, 2u), Module1.CompareDates(a, b, 3u) });
        datetime.datetime sameDay = At(31, 1, 2024, 1);
        Assert.Equal(0, Module1.CompareDatetimes(&early, &sameDay, 3u));
        // Levels above 3 go on into the time of day, where hours 23 and 1 differ by 22.
        Assert.Equal(22, Module1.CompareDatetimes(&early, &sameDay, 4u));

        datetime.TimeOfDay t1, t2;
        Module1.SetTimeFromParts(&t1, 5, 10, 20, 300);
        Module1.SetTimeFromParts(&t2, 5, 11, 19, 0);
        // Minutes 10 against 11 end the comparison at level 5 with -1, so the seconds 20 and 19,
        // which would favour the other side, are never looked at.
        Assert.Equal(new[] { 0, -1, -1, -1 }, new[] { Module1.CompareTimes(&t1, &t2, 4u), Module1.CompareTimes(&t1, &t2, 5u), Module1.CompareTimes(&t1, &t2, 6u), Module1.CompareTimes(&t1, &t2, 7u) });
        Module1.SetTimeFromParts(&t2, 5, 10, 20, 0);
        Assert.Equal(new[] { 0, 300 }, new[] { Module1.CompareTimes(&t1, &t2, 6u), Module1.CompareTimes(&t1, &t2, 7u) });

        datetime.duration* d1 = stackalloc datetime.duration[1];
        datetime.duration* d2 = stackalloc datetime.duration[1];
        Module1.SetDurationFromParts(d1, 1, 2, 3, 4, 5);
        Module1.SetDurationFromParts(d2, 1, 2, 3, 4, 9);
        // Durations use the same numbering, with level 3 for days; only the millisecond fields
        // differ, so level 7 gives 5 - 9 = -4.
        Assert.Equal(new[] { 0, 0, 0, 0, -4 }, new[] { 3u, 4u, 5u, 6u, 7u }.Select(level => Module1.CompareDurations(d1, d2, level)));
        Module1.SetDurationFromParts(d2, 1, 3, 0, 0, 0);
        // Here the hours already differ, 2 - 3, so level 7 also returns -1 rather than a
        // millisecond difference.
        Assert.Equal(new[] { 0, -1, -1 }, new[] { 3u, 4u, 7u }.Select(level => Module1.CompareDurations(d1, d2, level)));
    }
}
