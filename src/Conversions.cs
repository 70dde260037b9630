using System.Collections.Generic;

/// <summary>
/// Rates for turning a store price in the player's currency into US dollars, for revenue
/// reports. A currency not in the table counts at the dollar's rate.
/// </summary>
public class Conversions : Singleton<Conversions>
{
    // US dollars per one unit of each currency.
    private readonly Dictionary<string, float> usdRates = new Dictionary<string, float>
    {
        { "USD", 1f },
        { "EUR", 1.08f },
        { "GBP", 1.27f },
        { "CAD", 0.73f },
        { "AUD", 0.66f },
        { "NZD", 0.61f },
        { "CHF", 1.12f },
        { "JPY", 0.0067f },
        { "KRW", 0.00074f },
        { "CNY", 0.14f },
        { "INR", 0.012f },
        { "BRL", 0.19f },
        { "MXN", 0.055f },
        { "RUB", 0.011f },
        { "TRY", 0.031f },
        { "SEK", 0.095f },
        { "NOK", 0.094f },
        { "DKK", 0.145f },
        { "PLN", 0.25f },
        { "IDR", 0.000063f },
        { "THB", 0.028f },
        { "PHP", 0.018f },
        { "ZAR", 0.054f },
        { "SGD", 0.74f },
        { "HKD", 0.128f },
        { "TWD", 0.031f }
    };

    public float GetUSDConversionRate(string currencyCode)
    {
        float rate;
        if (!string.IsNullOrEmpty(currencyCode) && usdRates.TryGetValue(currencyCode.ToUpperInvariant(), out rate))
            return rate;
        return 1f;
    }
}
