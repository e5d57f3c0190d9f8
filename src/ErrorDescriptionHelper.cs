/*
 * Builds a short readable summary of a step's on-error settings from an AmlParam: the flow-change
 * choice, the list of error actions, an optional timeout, and an optional retry count and delay.
 * Each piece is turned into text first. Three flags (retry on, default stop behaviour, no actions)
 * then pick one localized format string from the R resources, so the wording depends on which
 * pieces are present. A non-empty result is returned with a leading space.
 */
using System;
using System.Windows;
using System.Text;
using AutoMate.Plugins.UI.WPF;
using AutoMate.Resources.Plugins;

namespace AutoMate.Plugins.UI
{
    public class ErrorDescriptionHelper
    {
        /// <summary>
        /// Keys looked up through GetString on the parameter; a null or empty value for a key is
        /// treated as that setting being off.
        /// </summary>
        private const String AM5_TAG_ACTIONSTEPERROR_TIMEOUT = "AM_TIMEOUT";
        private const String AM5_TAG_ACTIONSTEPERROR_TIMEOUT_SCALE = "AM_TIMEOUTSCALE";
        private const String AM5_TAG_ACTIONERRORS = "AM_ERRORS";
        private const String AM5_TAG_ACTIONERRORSEXCLUDE = "AM_ERROREXCLUDE";
        private const String AM5_TAG_ACTIONSTEPFAIL_FAILACTION_LEGACY = "AM_FAILACTION";
        private const String AM5_TAG_ACTIONSTEPFAIL_RETRY = "AM_RETRY";
        private const String AM5_TAG_ACTIONSTEPFAIL_RETRYDELAY = "AM_RETRYDELAY";
        /// <summary>
        /// Retry delay used when a retry count is stored but no delay is; it stays a string because
        /// it is substituted straight into the format text.
        /// </summary>
        private const String AM5_TAG_ACTIONSTEPFAIL_DEFAULTRETRYDELAY = "500";
        private const String AM5_TAG_ACTIONSTEPFAIL_BREAKLOOP = "AM_BREAKLOOP";
        private const String AM5_TAG_ACTIONSTEPFAIL_SETVARIABLE = "AM_SETVAR";
        private const String AM5_TAG_ACTIONSTEPFAIL_GOTOLINE_LEGACY = "AM_GOTO";
        private const String AM5_TAG_ACTIONSTEPFAIL_GOTOSTEP = "AM_GOTOSTEP";
        private const String AM5_TAG_ACTIONSTEPFAIL_GOTOLABEL = "AM_GOTOLABEL";
        private const String AM5_TAG_ACTIONSTEPFAIL_DESCRIPTION = "AM_DESCRIPTION";
        private const String AM5_TAG_ACTIONSTEPFAIL_FAILACTION = "AM_ONERROR";
        private const String AM5_TAG_ACTIONSTEPFAIL_FAILACTION_STOP = "STOP";
        private const String AM5_TAG_ACTIONSTEPFAIL_FAILACTION_CONTINUE = "CONTINUE";
        private const String AM5_TAG_ACTIONSTEPFAIL_FAILACTION_BREAKLOOP = "BREAKLOOP";
        private const String AM5_TAG_ACTIONSTEPFAIL_FAILACTION_LABEL = "GOTOLABEL";
        private const String AM5_TAG_ACTIONSTEPFAIL_FAILACTION_STEP = "GOTOSTEP";

        /// <summary>
        /// Timeout scale values are compared after lowercasing the stored scale.
        /// </summary>
        private const String MILLISECONDS_TAG = "milliseconds";
        private const String SECONDS_TAG = "seconds";
        private const String MINUTES_TAG = "minutes";
        private const String HOURS_TAG = "hours";
        private const String DAYS_TAG = "days";

      /// <summary>
      /// Passing true for IncludeDefault makes even the Stop flow count as a chosen behaviour, so
      /// its text appears in the description.
      /// </summary>
      public static String GetDescriptionFromActionTemplateAttributes(AmlParam amlParam, bool IncludeDefault)
      {
          StringBuilder Description = new StringBuilder();

          string FailAction = string.Empty;
          // Any flow value not listed falls into the Stop branch; every branch lowercases the
          // resource text so it reads mid-sentence.
          switch (amlParam.OnErrorAlterFlow)
          {
              case AmlParam.OnErrorAlterFlowType.Continue:
                  FailAction = AutoMate.Resources.Plugins.R.ContinueToNextStep.ToLower();
                  break;
              case AmlParam.OnErrorAlterFlowType.BreakLoop:
                  FailAction = AutoMate.Resources.Plugins.R.BreakLoop.ToLower();
                  break;
              case AmlParam.OnErrorAlterFlowType.GotoLabel:
                  FailAction = AutoMate.Resources.Plugins.R.GotoLabel.ToLower();
                  break;
              case AmlParam.OnErrorAlterFlowType.GotoStep:
                  FailAction = AutoMate.Resources.Plugins.R.GotoStep.ToLower();
                  break;
              default:
              case AmlParam.OnErrorAlterFlowType.Stop:
                  FailAction = AutoMate.Resources.Plugins.R.StopTask.ToLower();
                  break;
          }
          
          StringBuilder Actions = new StringBuilder();
          string Retry = "0";
          string RetryDelay = AM5_TAG_ACTIONSTEPFAIL_DEFAULTRETRYDELAY;
          string strTemp = null;
          bool bUseDefaultFailBehavior = true;
          bool bNoActions = true;
          bool bRetryEnabled = false;
          try
          {
              // Default behaviour means the flow is Stop and the caller did not ask for defaults;
              // only then is the flow text left out.
              if (IncludeDefault || (amlParam.OnErrorAlterFlow != AmlParam.OnErrorAlterFlowType.Stop))
                  bUseDefaultFailBehavior = false;

              bNoActions = (amlParam.ErrorActions.Count == 0);
              bool IsFirst = true;

              for (int conter = 0; conter < amlParam.ErrorActions.Count; conter ++)
              {
                  // Lowercases only the first character of each action's text, e.g. "OpenApp"
                  // becomes "openApp"; a one-character name is used unchanged.
                  String curentActionName = amlParam.ErrorActions[conter].ToString().Length > 1 ? amlParam.ErrorActions[conter].ToString().Substring(0,1).ToLower() +  amlParam.ErrorActions[conter].ToString().Substring(1) : amlParam.ErrorActions[conter].ToString();
                  if(IsFirst)
                  {
                      IsFirst=false;
                      Actions.Append(curentActionName);
                  }
                  else
                  {
                      // Names after the first are joined with ", ", giving e.g. "openApp,
                      // closeApp".
                      Actions.Append(", " + curentActionName);
                  }
              }
              
              // handle timeout if enabled
              strTemp = amlParam.GetString(AM5_TAG_ACTIONSTEPERROR_TIMEOUT);
              // The timeout value is inserted as stored, not parsed; the two trailing spaces
              // separate it from any retry or failure text that follows.
              if (!string.IsNullOrEmpty(strTemp))
              {
                  String DescriptionFormatString = R.OnErrorTimeoutDescriptionMs;
                  String ScaleString = amlParam.GetString(AM5_TAG_ACTIONSTEPERROR_TIMEOUT_SCALE);
                  // Only seconds, minutes and hours pick their own format; any other scale value,
                  // or none, keeps the millisecond format.
                  if (!String.IsNullOrEmpty(ScaleString))
                  {
                      ScaleString = ScaleString.ToLower();
                      if (ScaleString == SECONDS_TAG)
                          DescriptionFormatString = R.OnErrorTimeoutDescriptionSeconds;
                      else if (ScaleString == MINUTES_TAG)
                          DescriptionFormatString = R.OnErrorTimeoutDescriptionMinutes;
                      else if (ScaleString == HOURS_TAG)
                          DescriptionFormatString = R.OnErrorTimeoutDescriptionHours;
                  }



                  Description.AppendFormat(DescriptionFormatString, strTemp);
                  Description.Append("  ");
              }

              // handle retries
              strTemp = amlParam.GetString(AM5_TAG_ACTIONSTEPFAIL_RETRY);
              // Count and delay are read only when a retry count is stored; a stored delay without
              // a count is ignored.
              if (!string.IsNullOrEmpty(strTemp))
              {
                  bRetryEnabled = true;
                  Retry = strTemp;
                  strTemp = amlParam.GetString(AM5_TAG_ACTIONSTEPFAIL_RETRYDELAY);
                  if (!string.IsNullOrEmpty(strTemp))
                      RetryDelay = strTemp;
              }
              // The branches cover the eight combinations of the three flags. Example: no retry,
              // Stop flow, IncludeDefault false and no actions enters the fourth branch, but
              // neither inner test holds, so nothing is appended and only any timeout text
              // remains.
              if (bRetryEnabled && bUseDefaultFailBehavior && bNoActions)
              {   // eg. When Retrying: 7 times with a delay of 6 milliseconds.
                  Description.AppendFormat(R.OnErrorRetry, Retry, RetryDelay);
              }
              else if (bRetryEnabled && (bUseDefaultFailBehavior || bNoActions))
              {
                  if(bUseDefaultFailBehavior == false)
                  {   // eg. When Retrying: 7 times with a delay of 6 milliseconds and then GotoLabel: value
                      Description.AppendFormat(R.OnErrorRetryActionOrFlow, Retry, RetryDelay, FailAction);
                  }
                  else if(bNoActions == false)
                  {
                      Description.AppendFormat(R.OnErrorRetryActionOrFlow, Retry, RetryDelay, Actions);
                  }
              }
              else if(bRetryEnabled && bUseDefaultFailBehavior == false && bNoActions == false)
              {
                  //eg. When Retrying: 7 times with a delay of 6 milliseconds  and Actions: Open App, CloseApp and then GotoLabel: value
                  Description.AppendFormat(R.OnErrorRetryActionAndFlow, Retry, RetryDelay, Actions, FailAction);
              }
              else if(bRetryEnabled == false && (bUseDefaultFailBehavior || bNoActions))
              {
                  if(bUseDefaultFailBehavior == false)
                  {   // eg. When Step Result: Failure then GotoLabel: value
                      Description.AppendFormat(R.OnErrorRetryNoneActionOrFlow, FailAction);
                  }
                  else if(bNoActions == false)
                  {
                      Description.AppendFormat(R.OnErrorRetryNoneActionOrFlow, Actions);
                  }
              }
              else if(bRetryEnabled == false && bUseDefaultFailBehavior == false && bNoActions == false)
              {
                  //eg. When Step Result: Failure and Actions: Open App, CloseApp then GotoLabel: value
                  Description.AppendFormat(R.OnErrorRetryNoneActionAndFlow, Actions, FailAction);
              }
          }
          catch (Exception ex)
          {
              // Any exception raised while reading the parameter or formatting is shown in a
              // message box, and the text built so far is still returned.
              MessageBox.Show(ex.Message, "Error Description Error", MessageBoxButton.OK, MessageBoxImage.Hand);
          }

          // Ensures a non-empty result starts with one space; an empty result stays empty.
          if ((Description.Length > 0) && Description[0] != ' ')
          {
              Description.Insert(0, " ");
          }

          return Description.ToString();
      }




      
    }
}
