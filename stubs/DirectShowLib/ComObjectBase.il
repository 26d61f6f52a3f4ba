// Stand-in for the COM class base of DirectShowLib's filter and graph classes: a class with the ComImport
// flag whose constructor is ordinary IL, so that Mono treats the classes derived from it as COM objects
// (Marshal.IsComObject, Marshal.ReleaseComObject) while their interface calls run the managed methods.
.assembly extern mscorlib {}
.assembly DirectShowLib.ComBase {}
.module DirectShowLib.ComBase.dll
.class public abstract auto ansi import DirectShowLib.Interop.ComObjectBase extends [mscorlib]System.Object
{
  .method family hidebysig specialname rtspecialname instance void .ctor() cil managed
  {
    ldarg.0
    call instance void [mscorlib]System.Object::.ctor()
    ret
  }
}
