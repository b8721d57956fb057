/*
 * Plain state holder for one cloud document operation's progress and outcome.
 */
using UnityEngine;

public class JCloudDocumentOperation
{
  public float progress;
  public bool success;
  public object result;
  public bool finished;
  public JCloudDocumentError? error;
}
