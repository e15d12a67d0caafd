/*
 * Models a menu item in a tree, stored as an entity with value-object fields and nullable
 * settings. Each item points to its parent in two separate ways: a MenuId (ParentId) and a string
 * client id (ParentMenuClientID). It also has ParentMenu and ChildMenus navigation properties.
 * Setters are private, so state changes only through the constructor and the Set/Update methods,
 * and each of these overwrites just the fields it names. The deletion and publish flags start
 * false in the parameterized constructor, and no method here sets them back once raised.
 */
using MIS.Domain.Abstractions;

namespace MIS.Domain.Menu
{
    public class Menu : Entity<MenuId>
    {
        public MenuOrder MenuOrder { get; private set; }
        public string MenuClientID { get; private set; }
        public string ParentMenuClientID { get; private set; }
        public MenuName MenuName { get; private set; }
        public IsVisible IsVisible { get; private set; }
        public MenuId? ParentId { get; private set; } // Nullable for self-referencing
        public string? IconClass { get; private set; } // Optional
        public bool? DisableLink { get; private set; }
        public string? Title { get; private set; } // Optional
        public string? Description { get; private set; } // Optional
        public bool? IsDeleted { get; private set; }
        public Url? Url { get; private set; }
        public DateTime? StartDate { get; private set; }
        public DateTime? EndDate { get; private set; }
        public int? RefreshInterval { get; private set; }
        public string? PageHeadText { get; private set; }
        public bool? IsSecure { get; private set; }
        public bool? PermanentRedirect { get; private set; }
        public int? CreatedByUserID { get; private set; }
        public DateTime? CreatedOnDate { get; private set; }
        public int? LastModifiedByUserID { get; private set; }
        public DateTime? LastModifiedOnDate { get; private set; }
        public int? Level { get; private set; }
        public bool? HasBeenPublished { get; private set; }

        // Navigation properties
        public virtual Menu? ParentMenu { get; private set; }
        /// <summary>
        /// Both collections start as empty lists, so they are non-null even after the parameterless
        /// constructor; no method in this class adds to them.
        /// </summary>
        public virtual ICollection<Menu> ChildMenus { get; private set; } = new List<Menu>();
        public virtual ICollection<MenuPermission> MenuPermissions { get; private set; } = new List<MenuPermission>();

        /// <summary>
        /// Parameterized constructor to create a new Menu.
        /// </summary>
        public Menu(string? menuClientID,
            string? parentMenuClientID,
            MenuOrder menuOrder,
            MenuName menuName,
            IsVisible isVisible,
            bool? disableLink,
            int? level)
        {

            MenuOrder = menuOrder;
            // Only menuName is null-checked; menuClientID and parentMenuClientID are stored even
            // when null.
            MenuName = menuName ?? throw new ArgumentNullException(nameof(menuName));
            IsVisible = isVisible;
            DisableLink = disableLink;
            Level = level;
            // New items start neither deleted nor published, whereas the parameterless constructor
            // leaves both flags null.
            IsDeleted = false;
            HasBeenPublished = false;
            MenuClientID = menuClientID;
            ParentMenuClientID = parentMenuClientID;
        }

        public Menu()
        {

        }

        /// <summary>
        /// Updates menu details such as title, description, and URL.
        /// </summary>
        public void UpdateDetails(string? title, string? menuClientID, string parentMenuClientID, string menuName, string? discription, Url url)
        {
            ParentMenuClientID = parentMenuClientID;
            MenuClientID = menuClientID;
            Title = title;
            // This builds a MenuName from a raw string, unlike the constructor, which takes a
            // ready MenuName; IconClass, Level and the other settings are left as they are.
            MenuName = new MenuName(menuName);
            Description = discription;
            Url = url;

        }

        /// <summary>
        /// Marks the menu as deleted (soft delete).
        /// </summary>
        public void MarkAsDeleted()
        {
            // Soft delete: only the flag changes, and the item and its children stay in place.
            IsDeleted = true;
        }

        /// <summary>
        /// Marks the menu as published.
        /// </summary>
        public void Publish()
        {
            HasBeenPublished = true;
        }

        /// <summary>
        /// Updates the icon class of the menu.
        /// </summary>
        public void SetIconClass(string? iconClass)
        {
            IconClass = iconClass;
        }
        /// <summary>
        /// Updates the hierarchy level of the menu.
        /// </summary>
        public void SetLevel(int? level)
        {
            Level = level;
        }


        /// <summary>
        /// Changes only ParentId; ParentMenuClientID and ParentMenu are untouched, so moving an
        /// item by id and by client id takes separate calls.
        /// </summary>
        public void SetParent(MenuId parentId)
        {
            ParentId = parentId;
        }

        public void SetParentMenuClientID(string parentMenuClientID)
        {
            ParentMenuClientID = parentMenuClientID;
        }


        public void SetStartDate(DateTime? startDate) => StartDate = startDate;

        public void SetEndDate(DateTime? endDate) => EndDate = endDate;

        public void SetRefreshInterval(int? refreshInterval) => RefreshInterval = refreshInterval;

        public void SetPageHeadText(string? pageHeadText) => PageHeadText = pageHeadText;

        /// <summary>
        /// Overloads: a plain bool argument binds here, while null or a bool? binds to the nullable
        /// version below, which can clear the flag; SetPermanentRedirect works the same way.
        /// </summary>
        public void SetIsSecure(bool isSecure) => IsSecure = isSecure;

        public void SetPermanentRedirect(bool permanentRedirect) => PermanentRedirect = permanentRedirect;

        public void SetCreatedByUser(int? createdByUserId)
        {
            CreatedByUserID = createdByUserId;
            // The timestamp is taken in UTC at call time, so a second call overwrites both the
            // creator and the creation time.
            CreatedOnDate = DateTime.UtcNow;
        }

        public void SetLastModifiedByUser(int? lastModifiedByUserId)
        {
            LastModifiedByUserID = lastModifiedByUserId;
            // Like SetCreatedByUser, this stamps the current UTC time and overwrites any earlier
            // modifier.
            LastModifiedOnDate = DateTime.UtcNow;
        }

        public void SetIsSecure(bool? isSecure) => IsSecure = isSecure;

        public void SetPermanentRedirect(bool? permanentRedirect) => PermanentRedirect = permanentRedirect;

        public void SetIsVisible(IsVisible isVisible) => IsVisible = isVisible;

        public void SetDisableLink(bool? disableLink) => DisableLink = disableLink;

        /// <summary>
        /// This wraps a raw string in a new Url, whereas UpdateDetails takes an existing Url
        /// object.
        /// </summary>
        public void SetUrl(string url) => Url = new Url(url);

        public void SetDescription(string? description) => Description = description;


    }
}
