#nullable disable
using Da.Shared;
using System;
namespace h.o
{
static class Report
{
        internal static readonly TimescaleRange domain = new(DateTime.MinValue, DateTime.MinValue);
}
}
