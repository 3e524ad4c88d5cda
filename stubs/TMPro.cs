// Stand-in for TextMesh Pro: the scripts import its namespace and use nothing of it.
namespace TMPro { }
