/*
 * Calls private members of the driver installer form by reflection to check that an empty serial
 * number fails verification and that Install then returns without throwing.
 */
using System.Reflection;
using DriverInstall;
using Xunit;

namespace DxDvrCapture.Tests.DriverInstall
{
    public class Form1Tests
    {
        private static object Call(Form1 form, string method)
        {
            // Invoke wraps anything the method throws in a TargetInvocationException, which fails
            // the test.
            return typeof(Form1).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, null);
        }

        [Fact]
        public void VerifyAndInstallRefuseAnEmptySerialNumber()
        {
            using (var form = new Form1())
            {
                typeof(Form1).GetField("serialNumber", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, "");

                Assert.False((bool)Call(form, "Verify"));

                // Neither installer is in the test folder, so starting one would throw here.
                Call(form, "Install");
            }
        }
    }
}
