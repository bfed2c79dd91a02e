/*
 * Holds one shared list of the categories the user has liked and keeps it in step with NewsReader.
 * AddOrRemoveInterest toggles a like through NewsReader and then reloads the whole list from
 * NewsReader.CategoriesUserLike. RemoveInterestByPosition edits the local list first and then
 * tells NewsReader.
 */
using System.Collections.Generic;
using System.Linq;
using TalmeTor.NorviLia;

namespace TalmeTor.Droid
{
    public class InterestManager
    {
        private static InterestManager _instance;

        public List<NewsCategory> UserInterests { get; set; }

        private InterestManager()
        {
            UserInterests = new List<NewsCategory>();
        }

        public static InterestManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new InterestManager();
                }
                return _instance;
            }
        }

        public bool ContainsCategory(NewsCategory nc)
        {
            // Membership is by Id, so a different NewsCategory object with the same Id counts as
            // already liked.
            return UserInterests.Any(p => p.Id == nc.Id);
        }

        /// <summary>
        /// Returns true when the category was added and false when it was removed; the caller uses
        /// this to pick the toast and the row icon.
        /// </summary>
        public bool AddOrRemoveInterest(NewsCategory nc)
        {
            if (ContainsCategory(nc))
            {
                NewsReader.Instance.RemoveCategoryLike(nc);
                UserInterests.Clear();
                UserInterests.AddRange(NewsReader.Instance.CategoriesUserLike);
                return false;
            }
            NewsReader.Instance.AddCategoryLike(nc);
            UserInterests.Clear();
            UserInterests.AddRange(NewsReader.Instance.CategoriesUserLike);
            return true;
        }

        public void RemoveInterestByPosition(int pos)
        {
            // pos must be a valid index into UserInterests; the item is read before RemoveAt so
            // NewsReader is told which category went.
            NewsCategory like = UserInterests[pos];
            UserInterests.RemoveAt(pos);
            NewsReader.Instance.RemoveCategoryLike(like);
        }
    }
}
