#if (UNITY_ANDROID || UNITY_IPHONE || UNITY_EDITOR) && !UNITY_WP8
using System.Runtime.InteropServices;
#endif

public class JavaVM {
#if (UNITY_ANDROID || UNITY_IPHONE || UNITY_EDITOR) && !UNITY_WP8
    [DllImport ("jni")]
    public static extern int DestroyJavaVM();

    [DllImport ("jni")]
    public static extern int AttachCurrentThread();

    [DllImport ("jni")]
    public static extern int DetachCurrentThread();

    [DllImport ("jni")]
    public static extern int GetEnv(int version);

    [DllImport ("jni")]
    public static extern int AttachCurrentThreadAsDaemon();
#endif
}
