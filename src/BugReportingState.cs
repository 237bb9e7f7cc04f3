/*
 * Lists the stages of a bug report flow: idle, creating the report, then showing and submitting
 * its form.
 */
using Unity.Cloud.BugReporting;
using Unity.Cloud.BugReporting.Components;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

#pragma warning disable 0618

public enum BugReportingState
{
    Idle,
    CreatingBugReport,
    ShowingForm,
    SubmittingForm
}
