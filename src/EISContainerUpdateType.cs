/// <summary>
/// Update kinds that the server sends for a container; 0 replaces the whole content, as in
/// CIsContainer.ReadUpdate.
/// </summary>
public enum EISContainerUpdateType
{
    EICUT_Repertory = 0,
    EICUT_SOrder,
    EICUT_SFind,
}
