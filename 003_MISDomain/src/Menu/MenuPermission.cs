/*
 * Grants one role access to a menu through three separate flags: allow, detail and download. An
 * optional user link and audit fields sit alongside. The full constructor sets the menu, role and
 * flags but not UserID or the audit fields. AssignUser then attaches a user, and UpdateAccess can
 * later change the role and allow flag.
 */
namespace MIS.Domain.Menu
{
    using MIS.Domain.Abstractions;
    using MIS.Domain.Users;
    using System;

    public class MenuPermission : Entity<MenuPermissionId>
    {
        public MenuId MenuID { get; private set; }
        public bool AllowAccess { get; private set; }
        public bool DetailAccess { get; private set; }
        public bool DownloadAccess { get; private set; }
        public RoleId RoleID { get; private set; }
        public UserId UserID { get; private set; }
        public int? CreatedByUserID { get; private set; }
        public DateTime? CreatedOnDate { get; private set; }
        public int? LastModifiedByUserID { get; private set; }
        public DateTime? LastModifiedOnDate { get; private set; }


        // Navigation properties
        public virtual Menu Menu { get; private set; }
        public virtual Role Role { get; private set; }
        public virtual User User { get; private set; }



        /// <summary>
        /// Sets only the menu, role and three access flags. UserID, the audit fields and the
        /// navigation properties stay at their defaults until assigned or loaded.
        /// </summary>
        public MenuPermission(MenuId menuId, RoleId roleId, bool allowAccess, bool detailAccess, bool downloadAccess)
        {
            MenuID = menuId;
            RoleID = roleId;
            AllowAccess = allowAccess;
            DetailAccess = detailAccess;
            DownloadAccess = downloadAccess;
        }

        public MenuPermission()
        {
        }

        /// <summary>
        /// Stores the given user id. A null argument is replaced with a UserId built from
        /// Guid.Empty, so this call never leaves UserID null.
        /// </summary>
        public void AssignUser(UserId userId)
        {
            UserID = userId ?? new UserId(Guid.Empty);
        }

        /// <summary>
        /// Changes only RoleID and AllowAccess; DetailAccess and DownloadAccess keep their previous
        /// values.
        /// </summary>
        public void UpdateAccess(RoleId roleId, bool allowAccess)
        {
            RoleID = roleId;
            AllowAccess = allowAccess;
        }
    }
}
