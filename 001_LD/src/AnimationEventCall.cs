/*
 * Passes the string given to CallEvent on to the assignable CallBack delegate, and skips the call
 * when no delegate is set.
 */
using System;
using UnityEngine;

public class AnimationEventCall : MonoBehaviour
{
  public Action<string> CallBack;

  private void Start()
  {
  }

  private void Update()
  {
  }

  public void CallEvent(string EventName)
  {
    if (this.CallBack == null)
      return;
    this.CallBack(EventName);
  }
}
