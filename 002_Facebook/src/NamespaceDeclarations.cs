/*
 * Namespaces some files import whose types, if any, are declared elsewhere: declared here so the
 * imports resolve.
 */
namespace HA
{
}

namespace Cube
{
}

namespace DataRecordSys.Entity
{
}

namespace Extensions
{
}

namespace LantaTo.Ext
{
}
