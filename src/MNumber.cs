/*
 * Holds an int and formats it in NumberHelper's abbreviated K/M/B style.
 */
using UnityEngine;

public class MNumber
{
  public int value;

  public MNumber(int v)
  {
    value = v;
  }

  public string MorphNumber()
  {
    return NumberHelper.MorphNumber(value);
  }
}
