/*
 * Declares choices for startup behaviour, dialog icons, button sets, dialog results and update
 * checks, plus an interface that asks the user something and returns the answer. Only System types
 * appear, and the owner window is a plain Object, so the contract names no UI library type.
 */
using System;
using System.ComponentModel;

namespace BRASATEC.Application
{
    /// <summary>
    /// Each Description attribute holds display text that can be read at runtime through reflection
    /// or TypeDescriptor.
    /// </summary>
    public enum StartupOption
    {
        [Description("Show Project Wizard")]
        ProjectWizard,
        [Description("Load Last Project")]
        LastProject,
        [Description("Do nothing")]
        None
    }
    /// <summary>
    /// Members take implicit values in declaration order, so default(UserInteractionImage) is Error
    /// rather than None, and reordering members changes any stored numbers.
    /// </summary>
    public enum UserInteractionImage
    {
        [Description("The message box contains a symbol consisting of white X in a circle with a red background.")]
        Error,
        [Description("The message box contains a symbol consisting of a lowercase letter i in a circle.")]
        Information,
        [Description("No icon is displayed.")]
        None,
        [Description("The message box contains a symbol consisting of a question mark in a circle.")]
        Question,
        [Description("The message box contains a symbol consisting of an exclamation point in a triangle with a yellow background.")]
        Warning,
    }
    /// <summary>
    /// The zero value, and so the default, is AbortRetryIgnore.
    /// </summary>
    public enum UserInteractionOptions
    {
        [Description("The message box contains Abort, Retry, and Ignore buttons.")]
        AbortRetryIgnore,
        [Description("The message box contains an OK button.")]
        OK,
        [Description("The message box contains OK and Cancel buttons.")]
        OKCancel,
        [Description("The message box contains Retry and Cancel buttons.")]
        RetryCancel,
        [Description("The message box contains Yes and No buttons.")]
        YesNo,
        [Description("The message box contains Yes, No, and Cancel buttons.")]
        YesNoCancel,
    }

    /// <summary>
    /// Likewise, the zero value here is Abort, not OK or Cancel.
    /// </summary>
    public enum UserInteractionResult
    {
        [Description("The return value is Abort (usually sent from a button labeled Abort).")]
        Abort,
        [Description("The return value is Cancel (usually sent from a button labeled Cancel).")]
        Cancel,
        [Description("The return value is Ignore (usually sent from a button labeled Ignore).")]
        Ignore,
        [Description("The return value is No (usually sent from a button labeled No).")]
        No,
        [Description("The return value is OK (usually sent from a button labeled OK).")]
        OK,
        [Description("The return value is Retry (usually sent from a button labeled Retry).")]
        Retry,
        [Description("The return value is Yes (usually sent from a button labeled Yes).")]
        Yes,
    }

    /// <summary>
    /// Type of IApplicationSettings.UpdateCheckOption; the zero value is Latest.
    /// </summary>
    public enum WebUpdateCheckOptions
    {
        Latest,
        Update,
        Disable
    }

    public interface IUserInteraction
    {
        UserInteractionResult Request(String strText, String strCaption, UserInteractionOptions options, UserInteractionImage image, Object ownerwindow = null);

        /// <summary>
        /// Variant that takes a type string and a data object instead of fixed text and caption.
        /// </summary>
        UserInteractionResult Request(string strType, Object objData, UserInteractionOptions options, UserInteractionImage image, Object ownerwindow = null);

        /// <summary>
        /// Returns a plain int instead of UserInteractionResult; the choice texts come last as
        /// params.
        /// </summary>
        int Request(string strText, string strCaption, Object ownerwindow = null, params string[] astrChoiceOptions);
    }
}
