// Stand-in for the TDTK library: HomePanel imports it and uses none of its types.
namespace TDTK
{
}
