 /*
  * Lists three interpolation options, Lerp, Slerp and DontSynchrozize, valued 0 to 2.
  */
 using UnityEngine;
 
 public enum InterpolationTypeEnum
 {
     Lerp,
     Slerp,
     DontSynchrozize
 }
