/*
 * Supplies two fixed, in-memory product lists for the shop views, computers and printers, built
 * once at type initialization and shared through static fields. Each Product gets an id, a name, a
 * price already formatted as text with a thousands separator, a description and a WPF pack URI for
 * its image. The lists are ordinary mutable List instances, so anything a caller adds or removes
 * is seen by every other reader.
 */
using System.Collections.Generic;

namespace britenex.Model
{
    /// <summary>
    /// All data lives in static fields, so an instance of this class holds nothing of its own.
    /// </summary>
    class ShopInfo
    {
        public ShopInfo()
        { }

        /// <summary>
        /// Holds 18 entries: the Macbook Pro item appears twice, and the rest repeat the same
        /// THINKPAD E40 item. Prices are strings such as "5,000", so sorting or summing them needs
        /// parsing with a culture that accepts comma grouping, and plain string ordering would put
        /// "12,000" before "5,000".
        /// </summary>
        public static List<britenex.pojo.Product> SHOPMAP_COMP = new List<britenex.pojo.Product>()
        {
                new britenex.pojo.Product(){
                    // Every entry in both lists has the same productId, so the id cannot tell
                    // items apart. Any lookup or dictionary keyed by productId collapses all of
                    // them into one.
                    productId="SAMPLEUSER",
                    name="税控电脑 THINKPAD E40",
                    price="5,000",
                productDesc="Intel i5/4G RAM/500G ROM",
                    productPic= "pack://application:,,,/Skin/image/shop/product_demo.png"
                },
                new britenex.pojo.Product(){
                    productId="SAMPLEUSER",
                    name="税控电脑 Macbook Pro",
                    price="12,000",
                productDesc="Intel i7/8G RAM/256G SSD",
                    productPic= "pack://application:,,,/Skin/image/shop/product_demo2.png"
                },
                new britenex.pojo.Product(){
                    productId="SAMPLEUSER",
                    name="税控电脑 THINKPAD E40",
                    price="5,000",
                productDesc="Intel i5/4G RAM/500G ROM",
                    productPic= "pack://application:,,,/Skin/image/shop/product_demo.png"
                },
                new britenex.pojo.Product(){
                    productId="SAMPLEUSER",
                    name="税控电脑 THINKPAD E40",
                    price="5,000",
                productDesc="Intel i5/4G RAM/500G ROM",
                    productPic= "pack://application:,,,/Skin/image/shop/product_demo.png"
                },
                new britenex.pojo.Product(){
                    productId="SAMPLEUSER",
                    name="税控电脑 THINKPAD E40",
                    price="5,000",
                productDesc="Intel i5/4G RAM/500G ROM",
                    productPic= "pack://application:,,,/Skin/image/shop/product_demo.png"
                },
                new britenex.pojo.Product(){
                    productId="SAMPLEUSER",
                    name="税控电脑 THINKPAD E40",
                    price="5,000",
                productDesc="Intel i5/4G RAM/500G ROM",
                    productPic= "pack://application:,,,/Skin/image/shop/product_demo.png"
                },
                new britenex.pojo.Product(){
                    productId="SAMPLEUSER",
                    name="税控电脑 THINKPAD E40",
                    price="5,000",
                productDesc="Intel i5/4G RAM/500G ROM",
                    productPic= "pack://application:,,,/Skin/image/shop/product_demo.png"
                },
                new britenex.pojo.Product(){
                    productId="SAMPLEUSER",
                    name="税控电脑 THINKPAD E40",
                    price="5,000",
                productDesc="Intel i5/4G RAM/500G ROM",
                    productPic= "pack://application:,,,/Skin/image/shop/product_demo.png"
                },
                new britenex.pojo.Product(){
                    productId="SAMPLEUSER",
                    name="税控电脑 THINKPAD E40",
                    price="5,000",
                productDesc="Intel i5/4G RAM/500G ROM",
                    productPic= "pack://application:,,,/Skin/image/shop/product_demo.png"
                },
                new britenex.pojo.Product(){
                    productId="SAMPLEUSER",
                    name="税控电脑 THINKPAD E40",
                    price="5,000",
                productDesc="Intel i5/4G RAM/500G ROM",
                    productPic= "pack://application:,,,/Skin/image/shop/product_demo.png"
                },
                new britenex.pojo.Product(){
                    productId="SAMPLEUSER",
                    name="税控电脑 Macbook Pro",
                    price="12,000",
                productDesc="Intel i7/8G RAM/256G SSD",
                    productPic= "pack://application:,,,/Skin/image/shop/product_demo2.png"
                },
                new britenex.pojo.Product(){
                    productId="SAMPLEUSER",
                    name="税控电脑 THINKPAD E40",
                    price="5,000",
                productDesc="Intel i5/4G RAM/500G ROM",
                    productPic= "pack://application:,,,/Skin/image/shop/product_demo.png"
                },
                new britenex.pojo.Product(){
                    productId="SAMPLEUSER",
                    name="税控电脑 THINKPAD E40",
                    price="5,000",
                productDesc="Intel i5/4G RAM/500G ROM",
                    productPic= "pack://application:,,,/Skin/image/shop/product_demo.png"
                },
                new britenex.pojo.Product(){
                    productId="SAMPLEUSER",
                    name="税控电脑 THINKPAD E40",
                    price="5,000",
                productDesc="Intel i5/4G RAM/500G ROM",
                    productPic= "pack://application:,,,/Skin/image/shop/product_demo.png"
                },
                new britenex.pojo.Product(){
                    productId="SAMPLEUSER",
                    name="税控电脑 THINKPAD E40",
                    price="5,000",
                productDesc="Intel i5/4G RAM/500G ROM",
                    productPic= "pack://application:,,,/Skin/image/shop/product_demo.png"
                },
                new britenex.pojo.Product(){
                    productId="SAMPLEUSER",
                    name="税控电脑 THINKPAD E40",
                    price="5,000",
                productDesc="Intel i5/4G RAM/500G ROM",
                    productPic= "pack://application:,,,/Skin/image/shop/product_demo.png"
                },
                new britenex.pojo.Product(){
                    productId="SAMPLEUSER",
                    name="税控电脑 THINKPAD E40",
                    price="5,000",
                productDesc="Intel i5/4G RAM/500G ROM",
                    productPic= "pack://application:,,,/Skin/image/shop/product_demo.png"
                },
                new britenex.pojo.Product(){
                    productId="SAMPLEUSER",
                    name="税控电脑 THINKPAD E40",
                    price="5,000",
                productDesc="Intel i5/4G RAM/500G ROM",
                    productPic= "pack://application:,,,/Skin/image/shop/product_demo.png"
                }
            };

        /// <summary>
        /// Holds two printer entries that share one description and one image. Prices here are
        /// strings in the same comma-grouped form.
        /// </summary>
        public static List<britenex.pojo.Product> SHOPMAP_PRINT = new List<britenex.pojo.Product>()
        {
                new britenex.pojo.Product(){
                    productId="SAMPLEUSER",
                    name="AISINO SK820",
                    price="1,000",
                productDesc="税控打印机描述",
                    productPic= "pack://application:,,,/Skin/image/shop/product_demo3.jpg"
                },
                new britenex.pojo.Product(){
                    productId="SAMPLEUSER",
                    name="DASCOM",
                    price="1,200",
                productDesc="税控打印机描述",
                    productPic= "pack://application:,,,/Skin/image/shop/product_demo3.jpg"
                }
        };
    }
}
