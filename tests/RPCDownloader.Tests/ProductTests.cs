/*
 * Tests that change the static ProductInfo.ProductType and reset it to RemotePC in finally,
 * because that value is shared by every other test.
 */
using Xunit;

namespace RPCDownloader.Tests
{
    public class ProductTests
    {
        [Fact]
        public void WebUrlFollowsTheRunningEdition()
        {
            var mapping = SetupProductTypeMapping.GetInstance;
            // The shared mapping singleton is filled before any lookup.
            mapping.Initializemappings();
            try
            {
                ProductInfo.ProductType = ProductTypeEnum.RemotePC;
                string remotePC = mapping.GetWebUrl(WebUrlEnum.RemotePCHost);
                ProductInfo.ProductType = ProductTypeEnum.RemoteDesktop;
                string remoteDesktop = mapping.GetWebUrl(WebUrlEnum.RemotePCHost);
                Assert.NotEqual("", remotePC);
                Assert.NotEqual("", remoteDesktop);
                // The same key resolves to a different, non-empty address for each edition.
                Assert.NotEqual(remotePC, remoteDesktop);

                ProductInfo.ProductType = ProductTypeEnum.Mirror;
                // An edition with no HelpDesk target yields an empty string rather than an
                // exception.
                Assert.Equal("", mapping.GetWebUrl(WebUrlEnum.HelpDesk));
            }
            finally
            {
                ProductInfo.ProductType = ProductTypeEnum.RemotePC;
            }
        }

        [Fact]
        public void PrefixIsRDOnlyForRemoteDesktop()
        {
            try
            {
                ProductInfo.ProductType = ProductTypeEnum.RemoteDesktop;
                Assert.Equal("RD", ProductInfo.Prefix);
                ProductInfo.ProductType = ProductTypeEnum.Mirror;
                Assert.Equal("RPC", ProductInfo.Prefix);
            }
            finally
            {
                ProductInfo.ProductType = ProductTypeEnum.RemotePC;
            }
        }
    }
}
