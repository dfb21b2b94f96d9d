/*
 * Lists the friends widget views: none, all, recommended or searched friends.
 */
namespace Fashionista.GUI.Widgets
{
    public enum FriendsWidgetState
    {
        None,
        AllFriends,
        RecommendedFriends,
        SearchedFriends
    };
}
