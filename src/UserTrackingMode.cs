/*
 * Lists the ways a map can treat the user's location.
 */
namespace SolmeTix
{
    public enum UserTrackingMode
    {
        None,
        Visualize,
        Follow            
    }
}
