/*
 * Results that service members hand back to the pages: the states of the password-reset,
 * question and answer flows, and the progress of a long-running task.
 */
using System;
using System.Collections.Generic;

namespace UserPasswordSelfServiceInterface
{
    /// <summary>
    /// The step a password reset has reached, from RequestResetPassword and GetPasswordResetStatus.
    /// </summary>
    public enum PasswordResetState
    {
        None,
        Failed,
        License,
        NoLicense,
        OptionChoosing,
        QuestionAnswering,
        QuestionandAnswer,
        MobileCodeVerifying,
        Correct,
        PasswordSetting,
        PasswordReset,
        SecurityResponsesNotRegistered
    }

    /// <summary>
    /// What GetFirstQuestion and GetFirstQuestionForReenroll found about the user.
    /// </summary>
    public enum UserState
    {
        Unknown,
        Error,
        License,
        Recognized,
        Unrecognized,
        Enrolled,
        Answering,
        Success,
        Locked,
        Disabled,
        NonReenrollable,
        NewQuestionAndAnswerHasArrived
    }

    /// <summary>
    /// The outcome of one answer given to GetQuestionAndAnswer or GetQuestionAndAnswerForPolicyChanged.
    /// </summary>
    public enum QuestionAndAnswerState
    {
        Error,
        UnknownUser,
        Answering,
        AnsweringNonMatching,
        DisplayQuestion,
        NextQuestion,
        LastQuestion,
        ChangeQuestion,
        NewQuestionAndAnswerHasArrived,
        Reenroll,
        Wait,
        Correct,
        Done
    }

    /// <summary>
    /// Progress of a task started with StartTask, as GetStatus reports it.
    /// </summary>
    [Serializable]
    public class LongRunningTaskStatus
    {
        public bool IsFinished;
        public string ProgressText = string.Empty;
        public List<string> Result = new List<string>();
    }
}
