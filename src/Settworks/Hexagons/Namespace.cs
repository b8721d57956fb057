// Only named by using directives; nothing in this namespace is used.
namespace Settworks.Hexagons
{
}
