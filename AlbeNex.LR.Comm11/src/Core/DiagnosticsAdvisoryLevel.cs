/*
 * Severity of a diagnostics advisory, rising from Normal (1) to Critical (3), with Unknown as
 * zero.
 */
using AlbeNex.LR.Comm11.Messaging;
using System;

#pragma warning disable CS1591 // disable warnings about lack of XML comments

namespace AlbeNex.LR.Comm11.Core;

internal enum DiagnosticsAdvisoryLevel : Int32
{
    Unknown = 0,
    Normal = 1,
    Warn = 2,
    Critical = 3,
}
