// Stand-in for EntityFramework6.Npgsql (no registry here serves an EF6 provider for PostgreSQL).
// Maps the store types of NpgsqlProviderManifest.xml to and from EDM types.
using System.Data.Entity.Core;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Metadata.Edm;
using System.Xml;

namespace Npgsql
{
    internal class NpgsqlProviderManifest : DbXmlEnabledProviderManifest
    {
        /// <summary>One manifest serves every server version (the token): the store types used are in all of them.</summary>
        public NpgsqlProviderManifest(string manifestToken)
            : base(XmlReader.Create(typeof(NpgsqlProviderManifest).Assembly.GetManifestResourceStream("NpgsqlProviderManifest.xml")))
        {
        }

        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            PrimitiveType edmType = PrimitiveType.GetEdmPrimitiveType(((PrimitiveType)storeType.EdmType).PrimitiveTypeKind);
            return Convert(storeType, edmType);
        }

        public override TypeUsage GetStoreType(TypeUsage edmType)
        {
            PrimitiveTypeKind kind = ((PrimitiveType)edmType.EdmType).PrimitiveTypeKind;
            string name = NpgsqlSqlGenerator.StoreTypeName(kind);
            if (name == null)
            {
                throw new ProviderIncompatibleException("PostgreSQL has no store type here for " + kind);
            }
            return Convert(edmType, StoreTypeNameToStorePrimitiveType[name]);
        }

        private static TypeUsage Convert(TypeUsage from, PrimitiveType to)
        {
            Facet precision, scale;
            switch (to.PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.String:
                    // Strings always come out unicode, variable-length and with no maximum length,
                    // whatever the input's facets are, whereas the real manifest carries MaxLength
                    // over to varchar(n).
                    return TypeUsage.CreateStringTypeUsage(to, true, false);
                case PrimitiveTypeKind.Decimal:
                    if (from.Facets.TryGetValue("Precision", false, out precision) && precision.Value != null
                        && from.Facets.TryGetValue("Scale", false, out scale) && scale.Value != null)
                    {
                        return TypeUsage.CreateDecimalTypeUsage(to, (byte)precision.Value, (byte)scale.Value);
                    }
                    return TypeUsage.CreateDecimalTypeUsage(to);
                default:
                    return TypeUsage.CreateDefaultTypeUsage(to);
            }
        }

        /// <summary>
        /// Every information type throws in this stub, whereas the real Npgsql manifest returns
        /// readers for the store schema definition and mapping that EF6 tools read.
        /// </summary>
        protected override XmlReader GetDbInformation(string informationType)
        {
            throw new ProviderIncompatibleException("Store schema information (" + informationType + ") is not available from this provider");
        }
    }
}
