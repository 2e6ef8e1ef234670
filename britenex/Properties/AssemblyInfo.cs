using System.Runtime.CompilerServices;

// 测试项目访问内部类型
[assembly: InternalsVisibleTo("Tests")]
