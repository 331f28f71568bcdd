/*
 * Enumerates input kinds: date and time, date only, time only, plus an obsolete Calendar member.
 */
using System;

namespace SolmeTix;

public enum DateInputMode
{
    DateTime,
    Date,
    Time,

#pragma warning disable CS0618 // Type or member is obsolete
    [Obsolete] Calendar
#pragma warning restore CS0618 // Type or member is obsolete
}
