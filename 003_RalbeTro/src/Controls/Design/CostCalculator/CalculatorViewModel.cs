/*
 * Declares an empty view model class with no members or behavior.
 */
namespace RalbeTro.Controls.Design.CostCalculator
{
    class CalculatorViewModel
    {
    }
}
