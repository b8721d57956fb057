// Only named by using directives; nothing in this namespace is used.
namespace COM.ElmeNex.Common.Time
{
}
