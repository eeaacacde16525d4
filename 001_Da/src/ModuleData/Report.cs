/*
 * Exposes one shared, read-only TimescaleRange within this assembly.
 */
#nullable disable
using Da.Shared;
using System;
namespace Da.ModuleData
{
static class Report
{
        /// <summary>
        /// Both constructor arguments are DateTime.MinValue.
        /// </summary>
        internal static readonly TimescaleRange domain = new(DateTime.MinValue, DateTime.MinValue);
}
}
