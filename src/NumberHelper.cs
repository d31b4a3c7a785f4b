/*
 * Shortens numbers for display: a value of a thousand or more is divided by the largest fitting
 * power of a thousand and printed with one decimal and a K, M or B suffix.
 */
using UnityEngine;

public static class NumberHelper
{
  const double BILLION = 1e+9;
  const float MILLION = 1e+6f;
  const float THOUSAND = 1e+3f;

  public static string MorphNumber(float amount)
  {
    double numberToShow = amount;
    string suffix = string.Empty;
    if (amount >= BILLION)
    {
      numberToShow /= BILLION;
      suffix = "B";
    }
    else if (amount >= MILLION)
    {
      numberToShow /= MILLION;
      suffix = "M";
    }
    else if (amount >= THOUSAND)
    {
      numberToShow /= THOUSAND;
      suffix = "K";
    }

    // Below a thousand, negatives included, the raw value prints unchanged; 2,500,000 becomes 2.5
    // and then 2.5M.
    if (string.IsNullOrEmpty(suffix))
    {
      return amount.ToString();
    }
    return numberToShow.ToString("0.0") + suffix;
  }
}
