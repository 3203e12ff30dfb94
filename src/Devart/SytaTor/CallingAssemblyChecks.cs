/*
 * Checks whether the calling assembly carries one of two accepted public key tokens. A match
 * returns true; any other caller starts a trial form on its own thread and gets false.
 */
using System.Reflection;
using System.Windows.Forms;
using System.Threading;

namespace Devart.SytaTor
{
    static class CallingAssemblyChecks
    {
        internal static bool Check(Assembly callingAssembly, IProductInfo productInfo)
        {
            byte[] secondToken = new byte[8] { 9, 175, 115, 0, 238, 194, 55, 1 };
            byte[] firstToken = new byte[8] { 183, 122, 92, 86, 25, 52, 224, 137 };
            byte[] token = callingAssembly.GetName().GetPublicKeyToken();
            bool matchesFirst = false;
            bool matchesSecond = false;
            // The length check runs first, so a token that is not eight bytes fails before any
            // byte is read; the loop stops at the first differing byte.
            matchesFirst = token.Length == firstToken.Length;
            if (matchesFirst)
                for (int i = 0; i < token.Length; i++)
                {
                    if (token[i] != firstToken[i])
                    {
                        matchesFirst = false;
                        break;
                    }
                }
            matchesSecond = token.Length == secondToken.Length;
            if (matchesSecond)
            {
                for (int i = 0; i < token.Length; i++)
                {
                    if (token[i] != secondToken[i])
                    {
                        matchesSecond = false;
                        break;
                    }
                }
            }
            // A caller is accepted if either token matches.
            if (!matchesSecond && !matchesFirst)
            {
                Thread thread = new Thread(new ThreadStart(() =>
                    {
                        TrialForm.Show(productInfo, 0, 0);
                    }));
                // A foreground thread keeps the process alive until the form's code returns.
                thread.IsBackground = false;
                thread.Start();
                // Returns at once, without waiting for the form.
                return false;
            }
            return true;
        }
    }
}
