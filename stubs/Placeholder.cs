// Stand-in marker so the library builds while empty.
namespace Stubs { internal static class Placeholder { } }
