/*
 * Logs each action's type, prefixed by a tag, then hands the action to the next middleware and
 * waits for it.
 */
using System;
using UnityEngine;
using System.Collections;

public class LogMiddleware : UFMiddleware
{
  private string tag = "LogMiddleware";

  public LogMiddleware (string tag)
  {
    this.tag = tag;
  }

  public LogMiddleware ()
  {

  }

  public  override IEnumerator Execute (UFAction action)
  {
    _.Log (tag + ":action:" + action.Type);
    yield return UFDispatcher.RunCoroutine (Next (action));
  }
}
