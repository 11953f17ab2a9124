// Stand-in for the BreakInfinity big-number library: the game only has `using BreakInfinity;`
// and calls nothing in it, so the namespace is empty.
namespace BreakInfinity
{
}
