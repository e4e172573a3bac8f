namespace Oculus.Platform
{
  using System;
  using System.ComponentModel;
      /// Types of objects that can be reported.
  public enum AbuseReportType
  {
        /// A placeholder value in case an invalid value was returned.
    [DescriptionAttribute("UNKNOWN")]
    Unknown,
        /// A virtual object.
    [DescriptionAttribute("OBJECT")]
    Object,
        /// A user.
    [DescriptionAttribute("USER")]
    User,
  }
}
