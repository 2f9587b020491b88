/*
 * Names the three modes a password form can be in.
 */
using System;

using System.Windows.Forms;

using NorroLin;

namespace CompactLocker
{
    [Flags]
    public enum PasswordFormState
    { 
        NewUser,
        Login,
        NewPassword,
    }
}
