using System.Xml.Schema;
using System.Xml.Serialization;

namespace BRASATEC
{
}
