/*
 * EF Core entity for one project's content snapshot. Only Id, DatabaseProjectId and
 * LastSyncDateTime are stored; the item, user and group lists and the other flags are in-memory
 * only and start empty. OldestDateTime works out an earliest creation time from those lists,
 * skipping external items and users, and falls back to a fixed value when nothing qualifies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace gardaNix.PortalGenius.Database.Domain
{
    /// <summary>
    /// The unique index sits on the same column as the key.
    /// </summary>
    [Index(nameof(Id), IsUnique = true)]
    [Table("ProjectContents")]
    public class DatabaseProjectContent
    {
        [Key]
        public Int32 Id { get; set; }

        /// <summary>
        /// Not persisted with this row; the constructor starts it empty, so code can add to it
        /// without a null check.
        /// </summary>
        [NotMapped]
        public List<DatabaseItem> Items { get; set; }

        [NotMapped]
        public List<DatabaseUser> Users { get; set; }

        [NotMapped]
        public List<DatabaseGroup> Groups { get; set; }

        [Required]
        public Int32 DatabaseProjectId { get; set; }

        /// <summary>
        /// Gathers up to three candidates: the earliest Created of non-external items, of all
        /// groups, and of non-external users. It then returns the smallest of these.
        /// </summary>
        [NotMapped]
        public DateTime OldestDateTime
        {
            get
            {
                List<DateTime> itemsAndUsersAndGroupDates = new List<DateTime>();

                if (Items != null && Items.Count > 0)
                {
                    // Min throws on an empty sequence, so this Any check keeps a list of only
                    // external items from throwing.
                    if (Items.Any(x => !x.IsExternalItem))
                    {
                        itemsAndUsersAndGroupDates.Add(Items.Where(x => !x.IsExternalItem).Min(x => x.Created));
                    }
                }

                if (Groups != null && Groups.Count > 0)
                {
                    itemsAndUsersAndGroupDates.Add(Groups.Min(x => x.Created));
                }

                if (Users != null)
                {
                    //exclude external users
                    if (Users.Any(x => !x.IsExternalUser))
                    {
                        itemsAndUsersAndGroupDates.Add(Users.Where(x => !x.IsExternalUser).Min(x => x.Created));
                    }
                }

                // With no candidates at all, a fixed fallback is returned instead of calling Min
                // on an empty list.
                if (!itemsAndUsersAndGroupDates.Any())
                    return new DateTime(2009, 1, 1);

                // If the minimum is the minimum value and there are other dates: remove the minimum value
                if (itemsAndUsersAndGroupDates.Min() == DateTime.MinValue && itemsAndUsersAndGroupDates.Count > 1)
                {
                    itemsAndUsersAndGroupDates.Remove(DateTime.MinValue);
                }

                return itemsAndUsersAndGroupDates.Min();
            }
        }

        [NotMapped]
        public bool DataIsModified { get; set; }
        [NotMapped]
        public List<string> Servers { get; set; }

        public DateTime LastSyncDateTime { get; set; }

        [NotMapped]
        public List<string> Categories { get; set; }

        public DatabaseProjectContent()
        {
            Items = new List<DatabaseItem>();
            Users = new List<DatabaseUser>();
            Groups = new List<DatabaseGroup>();
        }
    }
}
