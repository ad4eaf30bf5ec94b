/// <summary>
/// Common base for table row classes; MetaManager stores every loaded row as a MetaBase and casts
/// it back on lookup.
/// </summary>
public class MetaBase {
}
