/*
 * One time step's reading: a decimal value and its DateTime.
 */
using System;

namespace BelviNia.Model.Results
{
    public interface ITimeStepData
    {
        decimal Value { get; }
        DateTime Time { get; }
    }
}
