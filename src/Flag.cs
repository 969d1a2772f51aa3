/*
 * Pairs an object with one of its actions as a single value.
 */
using System;
using UnityEngine;

public class Flag
{
  public BaseInObject Object;
	public BaseObjectAction Action;
	
  public Flag(BaseInObject @object, BaseObjectAction action)
  {
    Object = @object;
    Action = action;
  }
}
