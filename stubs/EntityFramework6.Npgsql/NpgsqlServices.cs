// Stand-in for EntityFramework6.Npgsql (no registry here serves an EF6 provider for PostgreSQL).
// EF6 provider services over Npgsql: commands from NpgsqlSqlGenerator, the manifest of NpgsqlProviderManifest.
using System.Data;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;

namespace Npgsql
{
    public sealed class NpgsqlServices : DbProviderServices
    {
        private static readonly NpgsqlServices instance = new NpgsqlServices();

        public static NpgsqlServices Instance
        {
            get { return instance; }
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            NpgsqlSqlGenerator generator = new NpgsqlSqlGenerator();
            NpgsqlCommand command = new NpgsqlCommand(generator.Generate(commandTree));
            foreach (var parameter in commandTree.Parameters)
            {
                // Parameter types come only from NpgsqlSqlGenerator's seven-kind table, so a tree
                // parameter of any other kind throws NotSupportedException, while the real
                // provider also binds kinds such as Guid, Double and binary.
                command.Parameters.Add(new NpgsqlParameter(parameter.Key, NpgsqlSqlGenerator.DbTypeOf(parameter.Value)));
            }
            command.Parameters.AddRange(generator.Parameters.ToArray());
            return CreateCommandDefinition(command);
        }

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            bool closed = connection.State != ConnectionState.Open;
            if (closed)
            {
                connection.Open();
            }
            try
            {
                return connection.ServerVersion;
            }
            finally
            {
                if (closed)
                {
                    connection.Close();
                }
            }
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return new NpgsqlProviderManifest(manifestToken);
        }
    }
}
