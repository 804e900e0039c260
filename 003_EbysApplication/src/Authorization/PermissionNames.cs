/*
 * Gathers every permission name as a compile-time string constant, grouped by module in nested
 * static classes, so callers write PermissionNames.Document.Create instead of a literal. Each
 * value is a module prefix, a dot and an action, and the same string is what permission checks
 * compare against. Because the members are const, their values are copied into any calling
 * assembly when it is compiled. Changing a value therefore does not reach already-built callers
 * until they are rebuilt.
 */
namespace Ebys.Application.Authorization;

/// <summary>
/// Modüllere göre sınıflandırılmış, sabit izin adları kümesi.
///
/// Sınıflandırma:
/// - Menü/sayfa erişimi : "{Module}.View" (ör. Document.View)
/// - Eylem              : "{Module}.{Action}" (ör. Document.Create)
/// - Modül içi istisna  : Workflow, Kep, Documents.Restore/UnlockAny/RestoreVersion
/// </summary>
public static class PermissionNames
{
    /// <summary>
    /// Only two actions here, Cancel and Configure, are not plain create or edit. There is no
    /// Delete, so an additional position is cancelled rather than removed.
    /// </summary>
    public static class AdditionalPosition
    {
        public const string View = "AdditionalPosition.View";
        public const string Create = "AdditionalPosition.Create";
        public const string Edit = "AdditionalPosition.Edit";
        public const string Cancel = "AdditionalPosition.Cancel";
        public const string Configure = "AdditionalPosition.Configure";
    }

    /// <summary>
    /// Apart from document actions, the archive group has a general Manage right and two narrower
    /// ones, retention and migration. Each of these is a separate string, so holding Manage does
    /// not by itself match ManageRetention in a string comparison.
    /// </summary>
    public static class Archive
    {
        public const string View = "Archive.View";
        public const string AddDocument = "Archive.AddDocument";
        public const string EditDocument = "Archive.EditDocument";
        public const string DeleteDocument = "Archive.DeleteDocument";
        public const string EditMetadata = "Archive.EditMetadata";
        public const string ChangeDocumentType = "Archive.ChangeDocumentType";
        public const string Download = "Archive.Download";
        public const string Move = "Archive.Move";
        public const string Share = "Archive.Share";
        public const string Manage = "Archive.Manage";
        public const string ManageRetention = "Archive.ManageRetention";
        public const string ManageMigration = "Archive.ManageMigration";
    }

    public static class Audit
    {
        public const string View = "Audit.View";
    }

    /// <summary>
    /// Editing automation is split into an institution-wide scope and a personal scope. The rule
    /// service takes a separate canEditInstitution flag instead of this name, so the caller turns
    /// the permission into that flag.
    /// </summary>
    public static class Automation
    {
        public const string View = "Automation.View";
        public const string EditInstitution = "Automation.EditInstitution";
        public const string EditPersonal = "Automation.EditPersonal";
    }

    /// <summary>
    /// ManageShared is a separate right from Edit and Delete. The calendar service receives it as
    /// the canManageShared flag.
    /// </summary>
    public static class Calendar
    {
        public const string View = "Calendar.View";
        public const string Create = "Calendar.Create";
        public const string Edit = "Calendar.Edit";
        public const string Delete = "Calendar.Delete";
        public const string ManageShared = "Calendar.ManageShared";
    }

    public static class Dashboard
    {
        public const string View = "Dashboard.View";
    }

    public static class Department
    {
        public const string View = "Department.View";
        public const string Create = "Department.Create";
        public const string Edit = "Department.Edit";
        public const string Delete = "Department.Delete";
    }

    public static class Document
    {
        public const string View = "Document.View";
        /// <summary>
        /// ViewAll is a separate string from View, so a holder of View alone does not match it.
        /// </summary>
        public const string ViewAll = "Document.ViewAll";
        public const string Create = "Document.Create";
        public const string Edit = "Document.Edit";
        public const string Delete = "Document.Delete";
        public const string Preview = "Document.Preview";
        public const string SendForApproval = "Document.SendForApproval";
        public const string Cancel = "Document.Cancel";
        public const string Withdraw = "Document.Withdraw";
        public const string Sign = "Document.Sign";
        public const string SendKep = "Document.SendKep";
        // Modül içi istisna olarak "Documents" ad alanında kalır.
        public const string Restore = "Documents.Restore";
        /// <summary>
        /// Like Restore above, this and RestoreVersion use the plural "Documents." prefix. A prefix
        /// match on "Document." therefore misses all three, because "Documents.Restore" has an "s"
        /// where the dot would be.
        /// </summary>
        public const string UnlockAny = "Documents.UnlockAny";
        public const string RestoreVersion = "Documents.RestoreVersion";
    }

    public static class ExternalRecipient
    {
        public const string View = "ExternalRecipient.View";
        public const string Create = "ExternalRecipient.Create";
        public const string Edit = "ExternalRecipient.Edit";
        public const string Delete = "ExternalRecipient.Delete";
    }

    public static class Feedback
    {
        public const string View = "Feedback.View";
        public const string Resolve = "Feedback.Resolve";
    }

    public static class FormTemplate
    {
        public const string View = "FormTemplate.View";
        public const string Create = "FormTemplate.Create";
        public const string Edit = "FormTemplate.Edit";
        public const string Delete = "FormTemplate.Delete";
        public const string Use = "FormTemplate.Use";
        public const string Publish = "FormTemplate.Publish";
        public const string ManageAccess = "FormTemplate.ManageAccess";
        public const string ManageSystemTemplates = "FormTemplate.ManageSystemTemplates";
    }

    /// <summary>
    /// This group defines no View constant, only Manage.
    /// </summary>
    public static class Help
    {
        public const string Manage = "Help.Manage";
    }

    public static class Inbox
    {
        public const string View = "Inbox.View";
    }

    /// <summary>
    /// Kep has a single Operate right. Sending a document over Kep is a separate name,
    /// Document.SendKep, so the two are checked independently.
    /// </summary>
    public static class Kep
    {
        public const string Operate = "Kep.Operate";
    }

    public static class Letterhead
    {
        public const string View = "Letterhead.View";
        public const string Create = "Letterhead.Create";
        public const string Edit = "Letterhead.Edit";
        public const string Delete = "Letterhead.Delete";
    }

    /// <summary>
    /// Messages, Notes and Tasks use plural module prefixes, while most other groups use a singular
    /// one. A new constant must copy the exact prefix of its group.
    /// </summary>
    public static class Messages
    {
        public const string View = "Messages.View";
        public const string Create = "Messages.Create";
    }

    public static class Notes
    {
        public const string View = "Notes.View";
        public const string Create = "Notes.Create";
        public const string Edit = "Notes.Edit";
        public const string Delete = "Notes.Delete";
        public const string ManageShared = "Notes.ManageShared";
    }

    public static class Report
    {
        public const string View = "Report.View";
        public const string UserActivity = "Report.UserActivity";
    }

    public static class Role
    {
        public const string View = "Role.View";
        public const string Create = "Role.Create";
        public const string Edit = "Role.Edit";
        public const string Delete = "Role.Delete";
        public const string ManagePermissions = "Role.ManagePermissions";
    }

    public static class SdpCode
    {
        public const string View = "SdpCode.View";
        public const string Create = "SdpCode.Create";
        public const string Edit = "SdpCode.Edit";
        public const string Delete = "SdpCode.Delete";
    }

    public static class SystemError
    {
        public const string View = "SystemError.View";
    }

    /// <summary>
    /// Viewing backups and starting a backup are two more rights, apart from viewing the monitoring
    /// page.
    /// </summary>
    public static class SystemMonitoring
    {
        public const string View = "SystemMonitoring.View";
        public const string ViewBackups = "SystemMonitoring.ViewBackups";
        public const string StartBackup = "SystemMonitoring.StartBackup";
    }

    public static class SystemSettings
    {
        public const string View = "SystemSettings.View";
        public const string Edit = "SystemSettings.Edit";
    }

    public static class Tasks
    {
        public const string View = "Tasks.View";
        public const string Create = "Tasks.Create";
        public const string Edit = "Tasks.Edit";
    }

    public static class User
    {
        public const string View = "User.View";
        public const string Create = "User.Create";
        public const string Edit = "User.Edit";
        public const string Delete = "User.Delete";
    }

    /// <summary>
    /// Access rules have a single Manage right with no separate View.
    /// </summary>
    public static class UserAccessRule
    {
        public const string Manage = "UserAccessRule.Manage";
    }

    public static class UserProxy
    {
        public const string View = "UserProxy.View";
        public const string Create = "UserProxy.Create";
        public const string Cancel = "UserProxy.Cancel";
    }

    /// <summary>Modül içi istisna olarak "Workflow" prefix'i korunur.</summary>
    public static class Workflow
    {
        /// <summary>
        /// The Workflow group has no View constant. The three Incoming actions are their own
        /// strings, apart from Approve, Reject and Forward.
        /// </summary>
        public const string Approve = "Workflow.Approve";
        public const string Reject = "Workflow.Reject";
        public const string Forward = "Workflow.Forward";
        public const string ForwardIncoming = "Workflow.ForwardIncoming";
        public const string ReturnIncoming = "Workflow.ReturnIncoming";
        public const string CancelIncoming = "Workflow.CancelIncoming";
    }

    /// <summary>
    /// Workflow definitions can only be viewed or edited here; no Create or Delete name exists.
    /// </summary>
    public static class WorkflowDefinition
    {
        public const string View = "WorkflowDefinition.View";
        public const string Edit = "WorkflowDefinition.Edit";
    }
}
