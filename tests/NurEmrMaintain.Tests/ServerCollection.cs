using Xunit;

namespace NurEmrMaintain.Tests
{
    /// <summary>All tests share one server stand-in and run one after another (the forms share statics).</summary>
    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<HospitalServerFixture>
    {
    }
}
