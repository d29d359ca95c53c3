/*
 * Only holds an array of level-select buttons assigned in the inspector.
 */
using UnityEngine;

public class ProgressButtonList : MonoBehaviour
{
  public ProgressButton[] Buttons;
  
}
